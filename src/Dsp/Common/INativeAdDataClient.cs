/*
 * Getters for a native ad's texts, image URLs, rating and advertiser.
 */
namespace Dsp.Common
{
    public interface INativeAdDataClient
    {
        string GetTitle();
        string GetDesc();
        string GetCallToAction();
        string GetIconUrl();
        string GetImageUrl();
        double GetRating();
        string GetAdvertiser();
    }
}
