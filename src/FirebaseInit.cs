/*
 * Listens for Firebase Messaging registration tokens and forwards the latest one to the game
 * server through MultiplayerController.UpdateFCMToken. Each received token is stored in _lastToken
 * and starts _updateTokenTask if it is not already running. The task pairs UpdateToken with
 * CanUpdateToken, which requires MultiplayerController and AuthManager to be initialized, the
 * player authorized, the connection up and a non-empty token. Start also asks Firebase to check
 * its dependencies and only logs the result.
 */
using System;
using System.Threading.Tasks;
using Assets.Multiplayer;
using Assets.Scripts.Logs;
using Assets.Scripts.UI;
using Extensions.Tasks;
using Firebase;
using Firebase.Messaging;
using UnityEngine;
using Zentenex.Architecture.BaseClasses;

public class FirebaseInit : MonoBehaviour
{
    private string _lastToken;
    private Extensions.Tasks.Task _updateTokenTask;

    private void Start()
    {
        _updateTokenTask = new Extensions.Tasks.Task(
            UpdateToken,
            CanUpdateToken);

        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
        try
        {
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
                var dependencyStatus = task.Result;
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {                
                    Debug.Log("CheckAndFixDependenciesAsync completed");

                }
                else
                {
                    Debug.LogError(string.Format(
                      "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                }
            });
        }
        catch(AggregateException e)
        {
            foreach(var exception in e.InnerExceptions)
            {
                RemoteLogger.Instance.LogException(exception, string.Empty);
            }
        }
    }

    private void OnDestroy()
    {
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
    }

    private void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        // A newer token overwrites one not yet sent, and UpdateToken reads the field when it runs,
        // so the latest token is the one forwarded.
        _lastToken = token.Token;
        Debug.Log("Firebase:: Received Registration Token: " + _lastToken);
        if(!_updateTokenTask.IsRunning)
        {
            _updateTokenTask.Start();
        }
    }

    private void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        Debug.Log("Firebase:: Received a new message from: " + e.Message.RawData);
    }

    private void UpdateToken()
    {
        Debug.Log("Firebase:: Begin send token: " + _lastToken);
        
        MultiplayerController.Instance.UpdateFCMToken(_lastToken);
    }

    private bool CanUpdateToken()
    {
        return MultiplayerController.IsCompleteItilialize && AuthManager.IsCompleteItilialize && AuthManager.Instance.IsAuthorized && MultiplayerController.Instance.IsConnected && !string.IsNullOrEmpty(_lastToken);
    }
}
