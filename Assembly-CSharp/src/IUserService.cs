/*
 * Contract for a user account service: initialise it with or without app credentials,
 * authenticate, load user data, post text with an optional image and log out, with each outcome
 * reported through ApiResult events and the state properties.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
public interface IUserService
{
	void Init();
	void Init(string appKey, string appSecret);
	void AuthenticateUser();
	void LoadUserData();
	void Post(string content);
	void Post(string content, Texture2D image);
	PostResult PostWithAuthCheck(string content);
	PostResult PostWithAuthCheck(string content, Texture2D image);
	void LogOut();
	event Action<ApiResult> LoginSucceeded;
	event Action<ApiResult> LoginFailed;
	event Action<ApiResult> UserDataLoaded;
	event Action<ApiResult> PostCompleted;
	bool IsLoggedIn
	{
		get;
	}
	bool IsReady
	{
		get;
	}
	User CurrentUser
	{
		get;
	}
}
