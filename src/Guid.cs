/*
 * Runs a step-by-step tutorial guide as one persistent overlay. Start loads the step for
 * Gamer.guildStep from Config and schedules PlayStep. PlayStep lifts a named scene object under
 * objectParet with a pointing hand and click listener, shows typed text, or skips a step that has
 * neither. Clicking the lifted object or the mask calls ToNextStep, which loads the next id and
 * either plays it or stops on a brek step until PlayCurrent is called with its type. Shown steps
 * are logged to the server through Net.Send.
 */
using UnityEngine;

public class Guid : MonoBehaviour
{
	/// <summary>
	/// Step type values. PlayCurrent plays the current step only when the step's type equals the
	/// value passed in.
	/// </summary>
	public const int UI=0;
	public const int BATTLE_PRE=1;
	public const int BATTLE_AFTER=2;
	public const int BATTLE_ROUND_END=3;
	public const int BATTLE_ACTIONING=4;

    public UILabel guildText;
    public GameObject mask;
    public GameObject hand;
    public GameObject hand2;
    public GameObject objectParet;
    public GameObject propGuid;
    /// <summary>
    /// The lifted target's original parent, put back when the target is clicked or a Round step is
    /// left through the mask.
    /// </summary>
    private Transform lastParent;
    private UIEventListener newListener;

    /// <summary>
    /// Null when no guide step is pending. PlayCurrent and GetBattleGuildDefind then return early.
    /// </summary>
    public static GuidStep currentStep;

    /// <summary>
    /// The single live instance, which the static helpers StartBattle, PlayCurrent and isMask go
    /// through.
    /// </summary>
    private static Guid guid;

    private void Start()
    {
        // A copy created on a later scene load removes itself, so only the DontDestroyOnLoad
        // instance stays.
        if (guid != null)
        {
            Destroy(gameObject);
        }
        else
        {
            guid = this;
            DontDestroyOnLoad(this);

            // If the saved step id has no config entry, the guide object is removed at once.
            currentStep = Config.GetInstance().GetGuildStep(Gamer.guildStep);
            if (currentStep != null)
            {
                Invoke("PlayStep", 0.1f);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }

    private void Update()
    {
    }

    public void PlayStep()
    {
        // A step with neither a target nor text is passed over: the overlays are hidden and
        // ToNextStep runs at once, without this method's Save.
        if (string.IsNullOrEmpty(currentStep.pointObjectName) && string.IsNullOrEmpty(currentStep.text))
        {
            mask.SetActive(false);
            guildText.gameObject.SetActive(false);

            ToNextStep();

            return;
        }

        if (!string.IsNullOrEmpty(currentStep.pointObjectName))
        {
            GameObject go = GameObject.Find(currentStep.pointObjectName);
            if (go != null)
            {
                // Re-checks every 0.2 s until the target and all its ancestors have no enabled
                // UITweener and full alpha, so the target is not lifted mid-animation.
                if (!IsTweenEnd(go))
                {
                    Invoke("PlayStep", 0.2f);
                    return;
                }
                lastParent = go.transform.parent;

                // The position is mapped through world space into objectParet's local space, so
                // the target keeps its on-screen spot after it is reparented. The hand goes to the
                // same spot.
                Vector3 pos = objectParet.transform.InverseTransformPoint(go.transform.parent.transform.TransformPoint(go.transform.localPosition));
                go.transform.parent = objectParet.transform;
                go.transform.localPosition = pos;

                // Toggling active after reparenting makes the target's components run their
                // disable and enable logic again under the new parent.
                go.SetActive(false);
                go.SetActive(true);
                // Taps on the lifted target now go to OnPointObjectClick, which advances the
                // guide.
                newListener = go.AddComponent<UIEventListener>();
                newListener.onClick = OnPointObjectClick;

                guildText.gameObject.SetActive(false);
                mask.SetActive(true);

                hand.SetActive(true);
                hand.transform.localPosition = pos;
                // The Round target also gets a second hand. ToNextStep restores it if the step is
                // left through the mask instead of through the target.
                if (currentStep.pointObjectName == "Round")
                {
                    hand2.SetActive(true);
                    hand2.transform.localPosition = pos;
                }

                Save();
            }
            else
            {
                // Target not in the scene yet, so poll every 0.1 s. The text is shown once the
                // target is there.
                Invoke("PlayStep", 0.1f);
                return;
            }
        }
        // A step may have both a target and text: the text is shown after the target is lifted,
        // and Save runs once for each.
        if (!string.IsNullOrEmpty(currentStep.text))
        {
            // Step id 39 shows propGuid in place of the text label.
            if(currentStep.id == 39)
            {
                guildText.gameObject.SetActive(false);
                propGuid.gameObject.SetActive(true);
            }
            else
            {
                ShowText(currentStep.text);

                propGuid.gameObject.SetActive(false);
            }

            Save();
        }
    }

    /// <summary>
    /// Every shown step id is logged to GuidLog. Only steps with a save value also send that value
    /// in a "Guid" request.
    /// </summary>
    private void Save()
    {
        WWWForm f = new WWWForm();
        f.AddField("id", currentStep.id);
        Net.Send("GuidLog", f,null);
        if (!string.IsNullOrEmpty(currentStep.save))
        {
            f = new WWWForm();
            f.AddField("id", currentStep.save);
            Net.Send("Guid", f, null);
        }
    }

    private void ShowText(string text)
    {
        mask.SetActive(false);
        // The typewriter is reset before the new text is set, so the new string is typed from its
        // start.
        guildText.GetComponent<TypewriterEffect>().ResetToBeginning();
        guildText.text = text;
        guildText.gameObject.SetActive(true);
    }


    public void OnMaskClick()
    {
        // The first mask tap finishes the typing at once, and the next tap advances.
        if (guildText.GetComponent<TypewriterEffect>().isActive)
        {
            guildText.GetComponent<TypewriterEffect>().Finish();

            return;
        }
        ToNextStep();
    }

    /// <summary>
    /// For a "Round" step whose target is still lifted (the mask was tapped), the target is put back
    /// under lastParent and both hands are hidden before moving on.
    /// </summary>
    private void ToNextStep()
    {
        if (currentStep.pointObjectName == "Round" && newListener != null)
        {
            GameObject go = GameObject.Find(currentStep.pointObjectName);

            hand2.SetActive(false);
            newListener.enabled = false;
            go.transform.parent = lastParent;
            go.SetActive(false);
            go.SetActive(true);

            hand.SetActive(false);

            newListener = null;
            lastParent = null;
        }

        // Step ids are consecutive, so the first id with no config entry ends the guide.
        currentStep = Config.GetInstance().GetGuildStep(currentStep.id + 1);
        if (currentStep != null)
        {
            // Progress is written before the step plays, so Start in a later instance would resume
            // at this step.
            Gamer.guildStep = currentStep.id;

            // A brek step stops the chain: the overlays are hidden, the step is logged, and it
            // waits for PlayCurrent with a matching type.
            if (currentStep.brek)
            {
                guildText.gameObject.SetActive(false);
                mask.gameObject.SetActive(false);

                Save();
            }
            else
            {
                Invoke("PlayStep", 0.1f);
            }
        }
        else
        {
            // With no next step, the id is set to 999, the first UI is shown, and the guide object
            // is destroyed.
            Gamer.guildStep = 999;
            MainUI.mainUI.ShowFristUI();
            Destroy(gameObject);
        }
    }

    private void OnPointObjectClick(GameObject go)
    {
        // The handler is cleared first, so a second tap during the 0.1 s delay cannot advance the
        // guide twice.
        newListener.onClick = null;
        go.transform.parent = lastParent;
        go.SetActive(false);
        go.SetActive(true);

        hand.SetActive(false);
        hand2.SetActive(false);

        newListener = null;
        lastParent = null;

        Invoke("ToNextStep", 0.1f);
    }


    public static void StartBattle()
    {
        // All five battle slots are cleared before the battle for the selected copy is requested.
        // OnBattleInfo calls MainUI.ToBattle only when code is 0.
        BattleInfo.baobaoInfos[0] = null;
        BattleInfo.baobaoInfos[1] = null;
        BattleInfo.baobaoInfos[2] = null;
        BattleInfo.baobaoInfos[3] = null;
        BattleInfo.baobaoInfos[4] = null;

        WWWForm f = new WWWForm();
        f.AddField("id", MainUI.selectCopyConfig.id);
        Net.Send("Battle", f, guid.OnBattleInfo);
    }

    private void OnBattleInfo(object data,int code)
    {
        if (code == 0)
        {
            MainUI.mainUI.ToBattle();
        }
    }

	public static BattleGuidDefind GetBattleGuildDefind(int mapId)
    {
        // Battle guide data is returned only while a guide step is pending.
        if (currentStep == null)
        {
            return null;
        }

		return Config.GetInstance().GetBattleGuildDefind(mapId);
    }

    public static void PlayCurrent(int type = 0)
    {
        if (currentStep == null)
        {
            return;
        }
        if (currentStep.type != type)
        {
            return;
        }
        guid.PlayStep();
    }

    public static bool isMask()
    {
        // Unity's bool conversion treats a destroyed guide the same as a missing one.
        if (!guid)
        {
            return false;
        }

        if (guid.mask.gameObject.activeSelf || guid.guildText.gameObject.activeSelf || guid.propGuid.gameObject.activeSelf)
        {
            return true;
        }
        return false;
    }

    private bool IsTweenEnd(GameObject go)
    {
        // Walks from the target up to the root. Any enabled tween, or any widget with alpha other
        // than exactly 1, counts as still animating. Example: a parent widget at alpha 0.6 delays
        // the lift.
        while (go != null)
        {
            UITweener[] tweens = go.GetComponents<UITweener>();
            foreach (UITweener tween in tweens)
            {
                if (tween != null && tween.enabled == true)
                {
                    return false;
                }
            }

            UIWidget widget = go.GetComponent<UIWidget>();
            if (widget != null && widget.alpha != 1f)
            {
                return false;
            }

            Transform parent = go.transform.parent;
            if (parent == null)
            {
                return true;
            }
            go = parent.gameObject;
        }
        return true;
    }
}


/// <summary>
/// One guide step from Config. The next step is id + 1, pointObjectName names the object to lift,
/// text is the message, a non-empty save is sent to the server, brek stops the chain, and type is
/// matched by PlayCurrent.
/// </summary>
public class GuidStep
{
    public int id;
    public string pointObjectName;
    public string text;
    public string save;
    public bool brek;
    public int type;
}
