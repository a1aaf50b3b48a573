/*
 * Event handler signature that passes a BondEventArgs to bond listeners.
 */
namespace Analog.Data.UI
{
    public delegate void BondEventHandler(object sender, BondEventArgs args);
}
