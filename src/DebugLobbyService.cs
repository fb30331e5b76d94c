/*
 * Passes the network service to LobbyService and adds no behavior.
 */
using UnityEngine;

public class DebugLobbyService : LobbyService
{
    public DebugLobbyService(INetworkService networkService) : base(networkService)
    {
    }
}
