// Stand-in for the engine: its networking base (one process, always server, client and owner)
namespace UnityEngine.Networking;

public class NetworkBehaviour : MonoBehaviour { public bool isServer = true, isClient = true, hasAuthority = true, isLocalPlayer; }
