/*
 * Event data carrying a text Message that describes why an ad failed to load.
 */
using System; // EventArgs

namespace GoogleMobileAds.Api
{
  public class AdFailedToLoadEventArgs : EventArgs
  {
      public AdFailedToLoadEventArgs()
      {
      }

      public string Message { get; set; }
  }
}
