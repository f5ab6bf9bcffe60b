/*
 * Names three outcomes for getting an image: success, failure, or no image.
 */
namespace TORMETO.Pay.ClTools
{
    public enum GetImageState
    {
        Success,
        Failure,
        NoImage
    }
}
