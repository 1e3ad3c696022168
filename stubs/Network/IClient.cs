// Stand-in for the interface of the test server's clients that know the server's devices
// (Network.Client implements it).
namespace Common
{
    public interface IClient
    {
        /// <summary>
        /// The device the server knows by type and id; null when it knows none.
        /// </summary>
        Device LookForDev(DevType.type devType, ushort devID);
    }
}
