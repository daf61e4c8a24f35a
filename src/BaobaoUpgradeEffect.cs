using UnityEngine;

/// <summary>
/// Pet evolution overlay: the glows fly from the source pet and the material slots to the
/// result. A click after 3 seconds goes back to the evolution list.
/// </summary>
public class BaobaoUpgradeEffect : MonoBehaviour
{
	public GameObject orgGuang;
	public GameObject subGuang1;
	public GameObject subGuang2;
	public GameObject subGuang3;
	public GameObject subGuang4;
	public GameObject subGuang5;
	public UIBaobaoBlock resultBlock;

	private float aliveTime;

	void OnEnable () {
		aliveTime = 0;
	}

	void Update () {
		aliveTime += Time.deltaTime;
	}

	public void Play(GameObject orgBlock, GameObject subBlock1, GameObject subBlock2, GameObject subBlock3, GameObject subBlock4, GameObject subBlock5)
	{
		Fly(orgGuang, orgBlock, true);
		// A glow flies only from a material slot that is shown.
		Fly(subGuang1, subBlock1, subBlock1.activeSelf);
		Fly(subGuang2, subBlock2, subBlock2.activeSelf);
		Fly(subGuang3, subBlock3, subBlock3.activeSelf);
		Fly(subGuang4, subBlock4, subBlock4.activeSelf);
		Fly(subGuang5, subBlock5, subBlock5.activeSelf);
	}

	private void Fly(GameObject guang, GameObject block, bool show)
	{
		guang.SetActive(show);
		guang.transform.position = block.transform.position;
		TweenPosition tp = guang.GetComponent<TweenPosition>();
		tp.from = transform.InverseTransformPoint(block.transform.position);
		tp.ResetToBeginning();
		tp.PlayForward();
	}

	private void OnClick()
	{
		if (aliveTime < 3f)
		{
			return;
		}
		MainUI.mainUI.ShowBaoBaoUpgadeList();
	}
}
