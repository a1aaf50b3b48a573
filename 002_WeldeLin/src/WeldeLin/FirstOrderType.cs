/*
 * Selects the response kind of a first-order filter stage.
 */
namespace WeldeLin
{
    public enum FirstOrderType
    {
        lowpass,
        highpass,
        allpass
    }
}
