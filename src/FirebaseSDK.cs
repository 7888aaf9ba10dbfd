/*
 * Keeps one persistent object that checks Firebase dependencies and then starts the remote config
 * load; any later instance destroys itself. When the dependencies are available,
 * InitializeFirebase calls RemoteCfg.LoadRemoteConfig. Failed dependencies, or an exception thrown
 * by that call, lead straight to RemoteCfg.EndLoad, so RemoteCfg.loaded is also set on those
 * failure paths.
 */
using Firebase;
using Facebook.Unity;
using Firebase.Auth;
using Firebase.Database;
using UnityEngine.UI;
using UnityEngine;
using System;
using Firebase.Messaging;

public class FirebaseSDK : MonoBehaviour {
	public static FirebaseSDK instance = null;

	public enum FirebaseStatus {
		INIT,
		READY,
		FAILED
	};

	/// <summary>
	/// Holds INIT, the enum's zero value, until Start settles it.
	/// </summary>
	public static FirebaseStatus firebaseStatus;


	public DatabaseReference db;

	public FirebaseAuth auth;

	private void Awake()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else if (instance != null) {
			Destroy(gameObject);
		}
	}

	private void Start()
	{
		Firebase.DependencyStatus dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
		if (dependencyStatus != Firebase.DependencyStatus.Available) {
			// This continuation runs on the main thread, in a later frame, since it goes on to the
			// remote config load.
			Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
				dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
				if (dependencyStatus == Firebase.DependencyStatus.Available) {
					InitializeFirebase();
				} else {
					firebaseStatus = FirebaseStatus.FAILED;
					RemoteCfg.instance.EndLoad();
				}
			}, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
		} else {
			// When the dependencies are already available, initialization happens in this same
			// frame.
			InitializeFirebase();
		}
	}

	protected virtual void InitializeFirebase()
	{
		// READY is set before the fetch begins, so it means the dependencies passed, not that
		// config has arrived.
		firebaseStatus = FirebaseStatus.READY;
		try {
			RemoteCfg.instance.LoadRemoteConfig();
		} catch (Exception) {
			RemoteCfg.instance.EndLoad();
		}
	}

	public void OnTokenReceived(object sender, TokenReceivedEventArgs token) {
	}

	public void OnMessageReceived(object sender, MessageReceivedEventArgs e) {
	}

	void AuthStateChanged(object sender, System.EventArgs eventArgs) {
	}
}
