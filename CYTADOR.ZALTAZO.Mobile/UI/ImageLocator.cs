/*
 * Maps screen orientation and device to image file names; the portrait image varies by platform
 * and idiom, while landscape and arrow names are fixed.
 */
using Microsoft.Maui.Devices;

namespace CYTADOR.ZALTAZO.Mobile.UI;

public static class ImageLocator
{
    public static string HorizontalImage => "landspace_image.png";

    public static string VerticalImage
    {
        get
        {
            // iOS phones and other iOS idioms, such as tablets, get separate portrait images.
            if(DeviceInfo.Platform == DevicePlatform.iOS)
            {
                if(DeviceInfo.Idiom == DeviceIdiom.Phone)
                    return "iphone_portrait_image.png";
                return "ipad_portrait_image.png";
            }
            return "portrait_image.png";
        }
    }

    public static string Arrow => "arrow.png";
}
