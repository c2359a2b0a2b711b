/*
 * Runs a level: it spawns the player's tank, feeds joystick or editor axes into its movement each
 * frame, and turns shot-button presses into a raycast aim point. Menu state changes from NGameMenu
 * enable or disable the player controls. Enemy tanks report spawns and kills so progress can be
 * derived, and each spawned enemy gets the first move area that contains it. Combiners register
 * and then report ready, and the menu is told the level has loaded once the reports catch up.
 */
using UnityEngine;
using System.Collections.Generic;

public class CTController : MonoBehaviour {

	/// <summary>
	/// Cached singleton; the Instance getter falls back to a scene search while it is null.
	/// </summary>
	protected static CTController instance;
	
    public int level;
    public LevelStats.LevelType levelType;
    public Tank player;
    public Transform playerStartPosition;
    public JoystickControl joystick;
    public SmartButton ShotButton;
    public Camera gameCamera;
    public int totalShots;
    public int hitShots;
    public int totalEnemies;
    public int kills;

    public int world = 1;

    /// <summary>
    /// Percentage of enemies killed, truncated toward zero; for example 2 kills of 3 enemies gives
    /// 66. Returns 0 while no enemy has spawned, which avoids dividing by zero.
    /// </summary>
    public int progress
    {
        get
        {
            if(totalEnemies > 0)
                return (int) ((float)kills/totalEnemies * 100);
            else
                return 0;
        }
    }

    protected NGameMenu nGameMenu;

    public List<MoveArea> moveAreas;

    public static CTController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<CTController>();
            }
            return CTController.instance;
        }
    }

    protected virtual void nGameMenu_OnStateChanged(NGameMenu.NGameMenuState state)
    {
        // Every state other than Game disables control; the Game state is the one that
        // re-enables the player, joystick and shot button.
        if (state != NGameMenu.NGameMenuState.Game)
        {
            if (player)
                player.enabled = false;
        
            joystick.enabled = false;
            ShotButton.enabled = false;
        }
        else
        {
            if (player)
                player.enabled = true;
        
            joystick.enabled = true;
            ShotButton.enabled = true;
        }
    }

	// Use this for initialization
	protected virtual void Awake () {
        // A controller that does not hold the role removes only its own component and leaves its
        // GameObject in place.
        if (CTController.Instance == null || CTController.Instance == this)
        {
            instance = this;

            if(Player.SelectedTankPrefab)
            {
                player = ((GameObject) Instantiate(Player.SelectedTankPrefab, playerStartPosition.position, playerStartPosition.rotation)).GetComponent<Tank>();
            }
            else
            {
                // When no tank was chosen, a fixed prefab from Resources is spawned at the same
                // start pose.
                GameObject tankPrefab = (GameObject) Resources.Load("Prefabs/Player/tank_4");
                player = ((GameObject) Instantiate(tankPrefab , playerStartPosition.position, playerStartPosition.rotation)).GetComponent<Tank>();
            }
        }
        else
            Destroy(this);
	}

    protected delegate void CombinersReady();
    protected event CombinersReady OnCombinersReady;

    /// <summary>
    /// AddCombiner raises the registered count and CombinerReady raises the ready count; readiness
    /// fires when the second reaches the first.
    /// </summary>
    int combinersCount;
    int combinersReady;

	// Use this for initialization
	protected virtual void Start () {
        nGameMenu = NGameMenu.Instance;
        nGameMenu.OnStateChanged += nGameMenu_OnStateChanged;
        // The shot button accepts touches anywhere on the screen.
        ShotButton.ControlRect = new Rect(0, 0, Screen.width, Screen.height);

        SmoothFollow sf = gameCamera.GetComponent<SmoothFollow>();
        // The camera follows the root of the spawned tank only when no target was assigned in the
        // scene; Awake has already created the tank by now.
        if(!sf.Target)
            sf.Target = player.transform.root;
	}
	
	// Update is called once per frame
	protected virtual void Update () {

        Vector2 dir;

        if (Application.isEditor)
        {
            // In the editor, keyboard axes replace the on-screen joystick.
            dir = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        }
        else
        {
            // Joystick position is doubled and clamped to [-1, 1], so half deflection already
            // gives full input; for example 0.3 becomes 0.6 and 0.7 becomes 1.
            dir = new Vector2(Mathf.Clamp(joystick.joyPosition.x * 2, -1, 1), Mathf.Clamp(joystick.joyPosition.y * 2, -1, 1));
        }

        if(player)
            player.SetMovement(new Vector3(dir.x, 0, dir.y));

        if(ShotButton.buttonState == SmartButton.ButtonState.Down)
        {
            Vector3 mpos;
            if(Application.isEditor)
            {
                mpos = Input.mousePosition;
            }
            else
            {
                // On device the aim point is the first touch held by the shot button; in the
                // editor it is the mouse position.
                Touch t = ShotButton.GetTouch(0);
                mpos = new Vector3(t.position.x, t.position.y, 0);
            }

            Ray shotRay = gameCamera.ScreenPointToRay(mpos);
            RaycastHit hit;

            // A shot is fired only when the ray hits a collider, aimed at the hit point; a tap on
            // empty space fires nothing.
            if (Physics.Raycast(shotRay, out hit))
            {
                if (player)
                    player.Shot(hit.point);
            }
        }
	}

    public virtual void AISpawned(TankAI ai)
    {
        Vector3 aiPos = ai.transform.position;
        for (int i = 0; i < moveAreas.Count; i++)
        {
            // Comparisons are strict, so an enemy exactly on a boundary matches no area and keeps
            // its current moveArea.
            if (moveAreas[i].minX < aiPos.x && moveAreas[i].maxX > aiPos.x && moveAreas[i].minZ < aiPos.z && moveAreas[i].maxZ > aiPos.z)
            {
                ai.moveArea = moveAreas[i];
                break;
            }
        }
        
        // Counted whether or not an area matched.
        totalEnemies++;
    }

    public virtual void AIKilled(TankAI ai)
    {
        kills++;
    }

    public virtual void PlayerKilled()
    {
        nGameMenu.Lost();
        // Disabling stops Update, so movement and shooting input are no longer read.
        this.enabled = false;
    }

    public virtual void CatchDrop(DropController.DropType dropType, int value)
    {
        
    }

    public virtual void AddCombiner()
    {
        combinersCount++;
    }

    public void CombinerReady()
    {
        combinersReady++;
        // With no combiners registered, the first report triggers at once; because the test is >=,
        // every later report triggers OnLevelLoaded and the event again.
        if (combinersReady >= combinersCount)
        {
            nGameMenu.OnLevelLoaded();
            if (OnCombinersReady != null)
            {
                OnCombinersReady.Invoke();
            }
        }
    }
}
