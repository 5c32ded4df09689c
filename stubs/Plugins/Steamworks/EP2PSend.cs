// Stand-in for Steamworks.NET's EP2PSend: how a P2P packet is sent (the in-process loopback
// delivers every kind in order).
namespace Steamworks
{
    public enum EP2PSend
    {
        k_EP2PSendUnreliable = 0,
        k_EP2PSendReliable = 2
    }
}
