/*
 * Keeps one persistent timer that ticks once a second and refills the player's vitality. While
 * Gamer.vitality is below the level cap, it adds one point each time a 300-second countdown runs
 * out and dispatches VITALITY_CHANGED. A duplicate instance destroys itself in Start.
 */
using UnityEngine;

public class GameTimer : MonoBehaviour
{
	private static GameObject timer;

    public static int vitalityTime=0;
	// Use this for initialization
	void Start () {
		if (timer!=null) {
			Destroy(gameObject);
		}
		else {
			timer=this.gameObject;
			DontDestroyOnLoad(this);
            InvokeRepeating("everSecond", 1f, 1f);
        }
	}
	
	// Update is called once per frame
	void Update () {
	}

    void everSecond() {
        // No refill happens until a level config has been set on Gamer.
        if (Gamer.levelConfig != null) {
            if (Gamer.vitality < Gamer.levelConfig.vitality) {
                vitalityTime--;
                // From 0, the first tick brings it to -1, so a point is granted at once. After
                // that, each point takes 300 ticks.
                if (vitalityTime <= 0) {
					Gamer.vitality++;
					if(Gamer.vitality>Gamer.levelConfig.vitality)
					{
						Gamer.vitality=Gamer.levelConfig.vitality;
					}
					vitalityTime = 300;
					EventDispather.DispatchEvent(new GameEvent(EventName.VITALITY_CHANGED));
                }
            } else {
                // At the cap the countdown stays at 0, so the first tick after vitality drops
                // refills straight away.
                vitalityTime = 0;
            }
        }
    }

    void GetNotice()
    {
        WWWForm f=new WWWForm();
        Net.Send("GetNotice", f, null);
    }
}
