using UnityEngine;
using System.Collections;
using System;

using System.Collections.Generic;


/// <summary>
/// 구글 플레이 로그인 체크 및 처리
/// </summary>
public class Connect : MonoBehaviour
{
	public static Connect Instance = null;

	public bool bIsConnected = false;
	public ButtonRank reservButtonRank = null;	// 랭킹버튼 예약.
	public ButtonArchive	reservButtonArchive	= null;	// 초보자 길잡이 예약. 

	void Start()
	{
		// Only the first instance is kept across scene loads. A later copy destroys just this
		// component, so Instance keeps pointing at the first one.
		if (Instance != null && Instance != this)
		{
			Destroy(this);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(this);
	}

	public void OnEnable()
	{
		// 로그인 시도.
		SetConnect();
	}

	public void SetConnect()
	{
		if( bIsConnected == false)
			{
				// 이벤트 설정.
				GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;

				// Connection Test Code. (1)
				Debug.Log("Connect.cs 49");
				GooglePlayConnection.Instance.Connect();
			}
	}

	/// <summary>
	/// 연결기 수신.
	/// </summary>
	/// <param name="result"></param>
	void ActionConnectionResultReceived(GooglePlayConnectionResult result)
	{
		if (result.IsSuccess)
		{
            Debug.Log("Connect.cs 58 result.IsSuccess");

            AndroidNativeUtility.LocaleInfoLoaded += LocaleInfoLoaded;
			AndroidNativeUtility.Instance.LoadLocaleInfo();

			// 통신 설정 정보 받아옴.
			AndroidNative.LoadNetworkInfo();

			// 로그인 설정 체크.
			bIsConnected = true;

			// Buttons pressed before sign-in wait here. The field is cleared before the call, so
			// each reservation opens its screen once. The bool cast also treats a destroyed button
			// as absent.
			if ((bool)reservButtonRank)
			{
				ButtonRank buttonRank = reservButtonRank;
				reservButtonRank = null;
				buttonRank.ViewRank();
			}

			if ((bool)reservButtonArchive)
			{
				ButtonArchive buttonArchive = reservButtonArchive;
				reservButtonArchive = null;
				buttonArchive.viewArchive();
			}
		}
		else
		{
			//error connecting
		}
	}


	void LocaleInfoLoaded(AN_Locale locale)
        {
            PlayerPrefs.SetString("CountryCode", locale.CountryCode); //여기서 국가정보 받아옴    
            // The handler removes itself after the first locale arrives, so each subscription
            // stores the country once.
            AndroidNativeUtility.LocaleInfoLoaded -= LocaleInfoLoaded;
        }
    

	//인터넷 연결 체크
	    public IEnumerator checkInternetConnection(Action<bool> action){
        // Any response without an error counts as online. The result only reaches the callback if
        // this runs as a coroutine.
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null) {
            action(false);          
        } else {
			action(true);
        }
    }
}
