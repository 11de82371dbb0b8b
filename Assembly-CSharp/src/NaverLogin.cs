/*
 * Gives out one shared IAuthService: sharedInstance builds a NaverAuth on its first call and
 * returns that same object afterwards. NaverAuthBridge implements the same interface with empty
 * members, and isLogin always reports false.
 */
using UnityEngine;


public class AuthServiceProvider
{
  private static IAuthService instance;

  public static IAuthService sharedInstance()
  {
    if (instance == null)
    {
      instance = new NaverAuth();
    }
    return instance;
  }
}


public class NaverAuthBridge : IAuthService
{
  private delegate void LoginResultHandler();
  private delegate void ProfileResultHandler(string profile);

  public void init(string clientId, string clientSecret)
  {
  }

  public void login()
  {
  }

  public void logout()
  {
  }

  public bool isLogin()
  {
    return false;
  }

  public void getProfile()
  {
  }

  /// <summary>
  /// The attribute lets native code call these static methods through the named delegate types
  /// under ahead-of-time compiled Mono.
  /// </summary>
  [MonoPInvokeCallback(typeof(GLinkNaverIdiOS.NaverIdLoginDelelgate))]
  public static void _NaverIdLoginCallback()
  {
  }

  [MonoPInvokeCallback(typeof(GLinkNaverIdiOS.NaverIdGetProfileDelegate))]
  public static void _NaverIdGetProfileCallback(string profile)
  {
  }
}
