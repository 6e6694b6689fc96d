/*
 * Gives this character a NetworkHandler subclass that adds no members of its own.
 */
using NS_KingModUtilities;
using EntityStates;
using UnityEngine;

namespace NS_Vegeta
{
    public class VegetaNetworkHandler : NetworkHandler
    {
    }
}
