/*
 * An empty message type that carries no data, so its type alone is its content.
 */
namespace Valvovo.PosSmartDeviceSpecialOffers.Messages
{
    public class UpdateSpecialOffersListMessage
    {
        public UpdateSpecialOffersListMessage() { }
    }
}
