/*
 * Holds the power-up flags for the current level. The first instance copies them from Player on
 * Awake and then calls Player.RemovePU, so the stored power-ups are used up by this level. Any
 * later instance destroys its whole GameObject.
 */
using UnityEngine;

public class PUController : MonoBehaviour {

    private static PUController instance;
    public bool PU_BouncyBullets = false;
    public bool PU_SniperBullets = false;
    public bool PU_HeavyBullets = false;
    public bool PU_ClusterBullets = false;

    public bool PU_Health = false;
    public bool PU_Speed = false;
    public bool PU_Fire = false;
    public bool PU_Reflection = false;

    /// <summary>
    /// PU_Damage and PU_Sniper are not copied from Player and keep their inspector values.
    /// </summary>
    public bool PU_Damage = false;
    public bool PU_Sniper = false;

    public static PUController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<PUController>();
            }
            return PUController.instance;
        }
    }

	// Use this for initialization
	void Awake () {
	    if(instance == null || instance == this)
        {
            instance = this;
            SetupPowerUps();
        }
        else
            Destroy(gameObject);
	}

    void SetupPowerUps()
    {
        PU_BouncyBullets = Player.PU_BouncyBullets;
        PU_SniperBullets = Player.PU_SniperBullets;
        PU_HeavyBullets = Player.PU_HeavyBullets;
        PU_ClusterBullets = Player.PU_ClusterBullets;

        PU_Health = Player.PU_Health;
        PU_Speed = Player.PU_Speed;
        PU_Fire = Player.PU_Fire;
        PU_Reflection = Player.PU_Reflection;

        Player.RemovePU();
    }
}
