/*
 * Level-up popup that plays a sound and shows HP, attack and defence before and after, with gains
 * in parentheses, plus vitality when it rises. Show reads the level table and the hero attribute
 * table for both levels; Hide deactivates the popup.
 */
using UnityEngine;

public class UILevelUP : MonoBehaviour {

    public UILabel hpfromLabel;
    public UILabel hptoLabel;
    public UILabel hpaddLabel;

    public UILabel atkfromLabel;
    public UILabel atktoLabel;
    public UILabel atkaddLabel;

    public UILabel deffromLabel;
    public UILabel deftoLabel;
    public UILabel defaddLabel;

    public UILabel vitfromLabel;
    public UILabel vittoLabel;
    public UILabel vitaddLabel;

    public GameObject hp;
    public GameObject atk;
    public GameObject def;
    public GameObject vit;
	void Start () {		
	}
	
	// Update is called once per frame
	void Update () {		
	}

    public void Show(int levelFrom, int levelTo) {

        BMGPlayer.PlayMusic("levelUp", false);

        gameObject.SetActive(true);

        hp.SetActive(true);
        atk.SetActive(true);
        def.SetActive(true);
        // Reset to off each time, since an earlier Show may have turned it on.
        vit.SetActive(false);

        // Vitality comes from the level table; HP, attack and defence come from the hero attribute
        // table below.
        GameLevelConfig levelConigFrom = Config.GetInstance().GetLevelConfigByLevel(levelFrom);
        GameLevelConfig levelConigTo = Config.GetInstance().GetLevelConfigByLevel(levelTo);
        // Vitality row only turns on when it rises; otherwise it stays off.
        if (levelConigTo.vitality > levelConigFrom.vitality) {
            vitfromLabel.text = levelConigFrom.vitality.ToString();
            vittoLabel.text = levelConigTo.vitality.ToString();
            vitaddLabel.text = "(+" + (levelConigTo.vitality - levelConigFrom.vitality)+ ")";
            vit.SetActive(true);
        }

        HeroAttributeConfig heroConfigFrom = Config.GetInstance().GetHeroAttributeConfig(levelFrom);
        HeroAttributeConfig heroConfigTo = Config.GetInstance().GetHeroAttributeConfig(levelTo);

        hpfromLabel.text = heroConfigFrom.hp.ToString();
        hptoLabel.text = heroConfigTo.hp.ToString();
        // HP 120 to 150 shows "(+30)"; attack and defence follow the same pattern.
        hpaddLabel.text = "(+" + (heroConfigTo.hp - heroConfigFrom.hp) + ")";
        
        atkfromLabel.text = heroConfigFrom.atk.ToString();
        atktoLabel.text = heroConfigTo.atk.ToString();
        atkaddLabel.text = "(+" + (heroConfigTo.atk - heroConfigFrom.atk) + ")";

        deffromLabel.text = heroConfigFrom.def.ToString();
        deftoLabel.text = heroConfigTo.def.ToString();
        defaddLabel.text = "(+" + (heroConfigTo.def - heroConfigFrom.def) + ")";
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
