/*
 * Callback signature that receives a client handle, another handle and a node status.
 */
namespace depman
{
	public delegate void DepNodeCallback(int client_handle, int h, Engine.NodeStatus s);
}
