/*
 * Holds a native splash ad pointer whose property setter releases the previous native object
 * before storing a new one. Destroy clears the pointer by assigning IntPtr.Zero through that
 * setter. Dispose, also called from the finalizer, runs Destroy and then frees the GC handle if
 * the stored pointer is not zero.
 */
using System;
using System.Runtime.InteropServices;
using VelneDor.Api;
using VelneDor.Common;

namespace VelneDor.Platforms.iOS
{
    public class SplashClient : ISplashClient, IDisposable
    {
        private IntPtr mSplashAdPtr;
        private IntPtr mSplashClientPtr;

        /// <summary>
        /// Every assignment, including the IntPtr.Zero in Destroy, first passes the old pointer to
        /// TXADRelease.
        /// </summary>
        private IntPtr SplashAdPtr
        {
            get => mSplashAdPtr;
            set
            {
                Externs.TXADRelease(mSplashAdPtr);
                mSplashAdPtr = value;
            }
        }

        public SplashClient(string adUnitId)
        {
        }

        public void SetExpressAdSize(int width, int height)
        {
        }

        public void SetMuted(bool muted)
        {
        }

        public void SetBottomView(string bottomView)
        {
        }

        public void SetBottomText(string title, string desc)
        {
        }

        public void SetNetworkConfigs(NetworkConfigs networkConfigs)
        {
        }

        public void SetLineItemFilter(LineItemFilter filter)
        {
        }

        public void Show(SplashOrientation orientation)
        {
        }

        /// <summary>
        /// Assigning through the property is what releases the native object; the field is written
        /// only here.
        /// </summary>
        public void Destroy() => SplashAdPtr = IntPtr.Zero;

        public void Dispose()
        {
            Destroy();
            // The zero check together with resetting the field afterwards means a second Dispose
            // does not free the handle twice.
            if (mSplashClientPtr != IntPtr.Zero)
            {
                GCHandle.FromIntPtr(mSplashClientPtr).Free();
                mSplashClientPtr = IntPtr.Zero;
            }
        }

        ~SplashClient()
        {
            Dispose();
        }
    }
}
