/*
 * Declares the UniNetWork.NetworkManageriOSProxy class, which has no members.
 */
using UnityEngine;

namespace UniNetWork
{
    public class NetworkManageriOSProxy
    {
    }
}
