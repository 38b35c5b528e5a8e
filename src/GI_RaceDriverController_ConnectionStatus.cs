/*
 * Driver controller connection states; Disconnected is 0, so a fresh value reads Disconnected.
 */
using UnityEngine;

public enum GI_RaceDriverController_ConnectionStatus
{
    Disconnected,
    Connected
}
