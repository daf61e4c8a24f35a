/*
 * Confirmation panel for a special skill. It hides itself and waits for SPEC_SKILL_WANT_PLAY, then
 * shows the skill's description. On the player's choice it dispatches either SPEC_SKILL_PLAY with
 * the same event data or SPEC_SKILL_CANCEL, and hides again.
 */
using UnityEngine;

public class UISpecSkill : MonoBehaviour
{
    public UILabel skilldescLabel;
    /// <summary>
    /// Data of the request being shown, passed back unchanged by PlaySkill.
    /// </summary>
    private System.Object data;
	void Start () {
        gameObject.SetActive(false);
        EventDispather.AddEventListener(EventName.SPEC_SKILL_WANT_PLAY, WillPlay);
	}
	
	void Update () {
	
	}

    void OnDestroy()
    {
        EventDispather.RemoveEventListener(EventName.SPEC_SKILL_WANT_PLAY, WillPlay);
    }

    private void WillPlay(GameEvent e)
    {
        data = e.data;
        // A BaoBaoInfo uses its character's skill; any other data falls back to the skill of the
        // MainRole on the object named Hero.
        if (e.data is BaoBaoInfo)
        {
            BaoBaoInfo info = e.data as BaoBaoInfo;
            SkillConfig sc = Config.GetInstance().GetSkillConfig(Config.GetInstance().GetCharacterConfig(info.charId, 1).skill);
            skilldescLabel.text = sc.desc;
        }
        else {
            MainRole mainRole = GameObject.Find("Hero").GetComponent<MainRole>();
            Attribute attribute = mainRole.GetAttribute();
            SkillConfig sc = Config.GetInstance().GetSkillConfig(attribute.skill);
            skilldescLabel.text = sc.desc;
        }
        gameObject.SetActive(true);
        gameObject.transform.localPosition = Vector3.zero;
    }
    public void PlaySkill() {
        EventDispather.DispatchEvent(new GameEvent(EventName.SPEC_SKILL_PLAY,data));
        gameObject.SetActive(false);
    }
    public void CancelSkill()
    {
        EventDispather.DispatchEvent(new GameEvent(EventName.SPEC_SKILL_CANCEL));
        gameObject.SetActive(false);
    }
}
