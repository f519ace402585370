using System;
using UnityEngine;

/**
 * 
 * تابع های کتابخانه آمارویید
 * نسخه‌ دو
 * 
 * this class is used for Amaroid SDK.
 * Version 2.0
 * 
  -----------------------------------------------------------------------------------------------
  the following functions represent functions that are usable in android native library.
  -----------------------------------------------------------------------------------------------
  static void setTags(String tag1, String tag2, String tag3);
	static void trackView(String pageName);
	static void trackEvent(String eventName, Long eventValue, String eventAction, String eventTarget);
  -----------------------------------------------------------------------------------------------
  this functions should be called like the following line.
  -----------------------------------------------------------------------------------------------
  Amaroid.setTags(tag1, tag2, tag3);
	Amaroid.trackView(pageName);
	Amaroid.trackEvent(eventName, eventValue, eventAction, eventTarget);
  -----------------------------------------------------------------------------------------------
 **/

public static class Amaroid
{
    //function to set custom tags
    public static void setTags(String tag1, String tag2, String tag3)
    {
        // Unlike the tracking calls, setTags passes no context, only the three strings.
        AndroidJavaClass myPluginClass = new AndroidJavaClass("net.jhoobin.wrapper.UnityHelper"); 
        myPluginClass.CallStatic("setTags", tag1, tag2, tag3);
    }

    //function to track a screen view
    public static void trackView(String pageName)
    {

        // These calls resolve only in an Android player with the Unity activity running; the Java
        // handles are created again on every call.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        // The application context is passed instead of the activity itself, so the native library
        // never holds the current activity.
        AndroidJavaObject myContext = jo.Call<AndroidJavaObject>("getApplicationContext");

        AndroidJavaClass myPluginClass = new AndroidJavaClass("net.jhoobin.wrapper.UnityHelper");
        myPluginClass.CallStatic("trackView", myContext, pageName);
    }

    //function to track event
    public static void trackEvent(String eventName, long eventValue, String eventAction, String eventTarget)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject myContext = jo.Call<AndroidJavaObject>("getApplicationContext");

        AndroidJavaClass myPluginClass = new AndroidJavaClass("net.jhoobin.wrapper.UnityHelper");
        // The Java method takes a boxed Long, so the value is wrapped in java.lang.Long; passing a
        // primitive long would resolve to a different JNI signature and the method would not be
        // found.
        myPluginClass.CallStatic("trackEvent", myContext, eventName,
        new AndroidJavaObject("java.lang.Long", eventValue)
        , eventAction, eventTarget);
    }
}
