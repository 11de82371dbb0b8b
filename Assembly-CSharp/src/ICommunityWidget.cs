/*
 * Contract for a community widget: opening its home, article and posting screens (posts optionally
 * pre-filled from an image or video URL), starting and stopping it, syncing the game user id, and
 * setting the channel code, theme colors, capture options and start position.
 */
using System.Runtime.CompilerServices;
public interface ICommunityWidget
{
	void executeHome();
	void executeArticle(int articleId);
	void executeArticlePost();
	void executeArticlePostWithImage(string aDImageUrl);
	void executeArticlePostWithVideo(string aDVideoUrl);
	void syncGameUserId(string gameUserId);
	void startWidget();
	void stopWidget();
	void setUseWidgetVideoRecord(bool useVideoRecord);
	void setUseWidgetScreenShot(bool useScreenShot);
	void setShowWidgetWhenUnloadSDK(bool showScreenShot);
	void executeMore();
	string getCurrentChannelCode();
	void setChannelCode(string aChannelCode);
	void setThemeColor(string color);
	void setThemeColor(string themeColor, string themeColorDark);
	void setWidgetStartPosition(bool rightSide, int floatingOffset);
}
