/*
 * Delegate types for web results: keyed text and error callbacks, a plain error callback, and
 * callbacks for text with headers, bytes, textures and asset bundles.
 */
using UnityEngine;
using System.Collections.Generic;

public delegate void EventHandlerWebRequestString(string key, string text, Dictionary<string, string> responseHeaders);
public delegate void EventHandlerWebRequestOnError(string key, string error);
public delegate void EventHandlerOnError(string error);

public delegate void EventHandlerHTTPString(string text, Dictionary<string, string> responseHeaders);
public delegate void EventHandlerHTTPBytes (byte[] bytes);
public delegate void EventHandlerHTTPTextrue(Texture2D texture);
public delegate void EventHandlerHTTPAssetBundle(AssetBundle assetBundle);
