// Plain stand-in for the Facebook SDK (sign-in and sharing service, not rebuilt): it signs in when
// asked and prints the post it is given, calling back as the SDK does.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IResult { }
    public interface ILoginResult : IResult { }
    public interface IShareResult : IResult { }
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public static class FB
    {
        class Result : ILoginResult, IShareResult { }

        public static bool IsInitialized { get { return true; } }
        public static bool IsLoggedIn { get; private set; }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback = null) { LogIn(callback); }
        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback = null) { LogIn(callback); }

        /// <summary>Only a test's own call signs out.</summary>
        public static void LogOut() { IsLoggedIn = false; }

        static void LogIn(FacebookDelegate<ILoginResult> callback)
        {
            IsLoggedIn = true;
            Console.WriteLine("Facebook: signed in");
            if (callback != null)
                callback(new Result());
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            Console.WriteLine("Facebook feed post: " + link + " \"" + linkName + "\" \"" + linkCaption + "\" picture " + picture);
            if (callback != null)
                callback(new Result());
        }
    }
}
