// Stand-in for Steamworks.NET's EResult: the outcome of a Steam call.
namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1
    }
}
