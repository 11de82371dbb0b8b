// Stand-in for the Naver GLink SDK and Naver ID login plug-in (iOS bridge delegates, login and recording interfaces).
// The community widget implementation (ServiceImpl) is in InProject/ because its interface is the project's.
public static class GLinkNaverIdiOS
{
    public delegate void NaverIdLoginDelelgate();
    public delegate void NaverIdGetProfileDelegate(string profile);
}

public interface IAuthService
{
    void init(string clientId, string clientSecret);
    void login();
    void logout();
    bool isLogin();
    void getProfile();
}

public interface IRecorder
{
    void startRecord();
    void stopRecord();
}

public class NaverAuth : IAuthService
{
    bool mLoggedIn;
    public void init(string clientId, string clientSecret) { }
    public void login() { mLoggedIn = true; }
    public void logout() { mLoggedIn = false; }
    public bool isLogin() => mLoggedIn;
    public void getProfile() { }
}
