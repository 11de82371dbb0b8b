// Stand-in for the Naver GLink SDK's community widget implementation (ServiceImpl). Compiled with Assembly-CSharp because
// the interface it implements (ICommunityWidget) is the project's. The widget keeps its settings; nothing is shown.
public class ServiceImpl : ICommunityWidget
{
    public string ChannelCode = "", GameUserId = "", ThemeColor = "", ThemeColorDark = "", LastPage = "";
    public bool WidgetStarted, UseVideoRecord, UseScreenShot, ShowWhenUnload, RightSide;
    public int FloatingOffset;
    /// <summary>
    /// Each execute call here only stores a page label in LastPage, while the GLink SDK's calls
    /// open that community page in the SDK's own screen.
    /// </summary>
    public void executeHome() { LastPage = "home"; }
    public void executeArticle(int articleId) { LastPage = "article/" + articleId; }
    public void executeArticlePost() { LastPage = "post"; }
    public void executeArticlePostWithImage(string imageUrl) { LastPage = "post/image:" + imageUrl; }
    public void executeArticlePostWithVideo(string videoUrl) { LastPage = "post/video:" + videoUrl; }
    public void executeMore() { LastPage = "more"; }
    public void syncGameUserId(string gameUserId) { GameUserId = gameUserId; }
    public void startWidget() { WidgetStarted = true; }
    public void stopWidget() { WidgetStarted = false; }
    public void setUseWidgetVideoRecord(bool useVideoRecord) { UseVideoRecord = useVideoRecord; }
    public void setUseWidgetScreenShot(bool useScreenShot) { UseScreenShot = useScreenShot; }
    public void setShowWidgetWhenUnloadSDK(bool show) { ShowWhenUnload = show; }
    public string getCurrentChannelCode() => ChannelCode;
    public void setChannelCode(string channelCode) { ChannelCode = channelCode; }
    public void setThemeColor(string color) { ThemeColor = color; }
    public void setThemeColor(string themeColor, string themeColorDark) { ThemeColor = themeColor; ThemeColorDark = themeColorDark; }
    public void setWidgetStartPosition(bool rightSide, int floatingOffset) { RightSide = rightSide; FloatingOffset = floatingOffset; }
}
