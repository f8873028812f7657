/*
 * Exposes the fields of one native ad-content object through the IAdContentInfoClient interface on
 * iOS. The constructor stores an opaque pointer, and each getter except GetPkgName passes that
 * same pointer to a matching Externs function and returns its result. Nothing is cached, so every
 * call crosses into native code again and reflects the native object's current state. Integer
 * results for the app flag, content type and render type are cast straight to AdContentInfo enums.
 * Nothing here releases the pointer, so the native object must stay valid while this client is in
 * use.
 */
using System;
using VelneDor.Api;
using VelneDor.Common;

namespace VelneDor.Platforms.iOS
{
    public class AdContentInfoClient : IAdContentInfoClient
    {
        /// <summary>
        /// Opaque handle to the native content-info object, set once in the constructor and passed
        /// unchanged to every native getter.
        /// </summary>
        IntPtr mContentInfo;
        public AdContentInfoClient(IntPtr contentInfo)
        {
            this.mContentInfo = contentInfo;
        }

        public string GetTitle()
        {
            return Externs.TXADGetAdContentInfoTitle(mContentInfo);
        }

        public string GetSubTitle()
        {
            return Externs.TXADGetAdContentInfoSubTitle(mContentInfo);
        }

        public string GetBody()
        {
            return Externs.TXADGetAdContentInfoBody(mContentInfo);
        }

        public string GetAdvertiser()
        {
            return Externs.TXADGetAdContentInfoAdvertiser(mContentInfo);
        }

        public string GetCallToAction()
        {
            return Externs.TXADGetAdContentInfoCallToAction(mContentInfo);
        }

        public string GetPkgName()
        {
            // Answers without any native call, so on this platform the package name never comes
            // from the ad content.
            return "";
        }

        public AdContentInfo.IsApp GetIsApp()
        {
            // An unchecked enum cast: a native number with no matching IsApp member still comes
            // back as that number, not as an error.
            return (AdContentInfo.IsApp)Externs.TXADGetAdContentInfoIsApp(mContentInfo);
        }

        public AdContentInfo.ContentType GetContentType()
        {
            return (AdContentInfo.ContentType)Externs.TXADGetAdContentInfoContentType(mContentInfo);
        }

        public AdContentInfo.RenderType GetRenderType()
        {
            return (AdContentInfo.RenderType)Externs.TXADGetAdContentInfoRenderType(mContentInfo);
        }

        /// <summary>
        /// Returned as the raw native integer, with no enum mapping, unlike the three enum-typed
        /// getters above.
        /// </summary>
        public int GetAdMode()
        {
            return Externs.TXADGetAdContentInfoAdMode(mContentInfo);
        }

        public string GetIconUrl()
        {
            return Externs.TXADGetAdContentInfoIconUrl(mContentInfo);
        }

        public string GetImageUrl()
        {
            return Externs.TXADGetAdContentInfoImageUrl(mContentInfo);
        }

        public string GetVideoUrl()
        {
            return Externs.TXADGetAdContentInfoVideoUrl(mContentInfo);
        }

        public string GetClickUrl()
        {
            return Externs.TXADGetAdContentInfoClickUrl(mContentInfo);
        }

        public string GetRating()
        {
            return Externs.TXADGetAdContentInfoRating(mContentInfo);
        }

        public string GetPrice()
        {
            return Externs.TXADGetAdContentInfoPrice(mContentInfo);
        }

        public string GetStore()
        {
            return Externs.TXADGetAdContentInfoStore(mContentInfo);
        }

    }
}
