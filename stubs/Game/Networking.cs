// Stand-in for the engine: its networking base (one process)
namespace UnityEngine.Networking;

public class NetworkBehaviour : MonoBehaviour { }
