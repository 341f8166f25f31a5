using UnityEngine;

public partial class RCKit2
{
    // In the online modes a car the player does not control follows the position and rotation the
    // network gave it (g_Net_v3_Target_Pos / g_Net_qua_Target_Rot), easing there at DampingTarget
    // per second.
    private void MultiP_Running()
    {
        if (g_nGameMode != 15 && g_nGameMode != 20 && g_nGameMode != 25)
        {
            return;
        }
        if (g_bPlayerControl)
        {
            return;
        }
        float t = DampingTarget * Time.deltaTime;
        transform.position = Vector3.Lerp(transform.position, g_Net_v3_Target_Pos, t);
        transform.rotation = Quaternion.Lerp(transform.rotation, g_Net_qua_Target_Rot, t);
    }
}
