// Stand-in for the SponsorPay plugin's component: added to a GameObject, it creates the plugin the game talks to.
using SponsorPay;
using UnityEngine;

public class SponsorPayPluginMonoBehaviour : MonoBehaviour
{
    public static SponsorPayPlugin PluginInstance { get; private set; }

    private void Awake()
    {
        PluginInstance = new SponsorPayPlugin();
    }
}
