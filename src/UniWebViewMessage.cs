/*
 * Splits a raw url on "://" into a scheme and the rest. The rest is split on '?' into a path, with
 * trailing slashes trimmed, and a query whose key=value pairs are URL-unescaped into args.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A message parsed from a url of the form scheme://path?key=value&amp;key=value.
/// </summary>
public struct UniWebViewMessage
{
    public string rawMessage { get; private set; }
    public string scheme { get; private set; }
    public string path { get; private set; }
    public Dictionary<string, string> args { get; private set; }

    public UniWebViewMessage(string rawMessage) : this()
    {
        this.rawMessage = rawMessage;
        string[] parts = rawMessage.Split(new string[] { "://" }, StringSplitOptions.None);
        if (parts.Length >= 2)
        {
            scheme = parts[0];
            string remainder = string.Empty;
            for (int i = 1; i < parts.Length; i++)
            {
                remainder += parts[i];
            }
            string[] pathAndQuery = remainder.Split('?');
            path = pathAndQuery[0].TrimEnd('/');
            args = new Dictionary<string, string>();
            if (pathAndQuery.Length > 1)
            {
                foreach (string pair in pathAndQuery[1].Split('&'))
                {
                    string[] keyValue = pair.Split('=');
                    // Pairs without '=' are skipped and a repeated key keeps its last value. For
                    // "k=a=b", only "a" is stored.
                    if (keyValue.Length > 1)
                    {
                        args[keyValue[0]] = WWW.UnEscapeURL(keyValue[1]);
                    }
                }
            }
        }
        else
        {
            // On this path scheme, path and args stay null.
            Zentenex.Helper.SyrinoLogger.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
        }
    }
}
