/*
 * One row in the item-source list, showing a copy's cost, map count, name and the item's drop
 * chance. SetCopyConfig must run before SetReadable(false), which overwrites the labels with
 * placeholders and makes GetOdds return 0.
 */
using UnityEngine;

public class UIItemFromItem : MonoBehaviour {

    public UILabel nameLabel;
    public UILabel costLabel;
    public UILabel mapCountLabel;
    private CopyInfo config;
    public GameObject newSign;

    public UILabel dorpOddsLabel;

    int odds;

    bool readable = true;

    void Start() {
      
    }

    // Update is called once per frame
    void Update() {

    }

    public void SetCopyConfig(CopyInfo copyConfig, int itemId) {
        ChrapterConfig chapterConfig = Config.GetInstance().GetChrapterConfig(copyConfig.chrapterId);        
        // Background sprite picked by the integer value of the chapter's property.
        GetComponent<UISprite>().spriteName = "bg" + (int)chapterConfig.property;

        costLabel.text = copyConfig.cost.ToString();
        mapCountLabel.text = copyConfig.maps.Length.ToString();

        config = copyConfig;

        nameLabel.text = copyConfig.name;
        // Odds are kept in hundredths of a percent and integer-divided for display: 1550 shows
        // "15%".
        odds = (int)copyConfig.itemDropOdds[itemId];
        dorpOddsLabel.text = (odds / 100) + "%";
    }

    public void SetReadable(bool b) {
        readable = b;
        if (!b) {            
            costLabel.text = "???";
            mapCountLabel.text = "???";
            nameLabel.text = "???";
            dorpOddsLabel.text = "???%";
            GetComponent<UIWidget>().color = Color.black;
        }
    }

    public CopyInfo GetCopyConfig() {
        return config;
    }

    public void SetNew(bool b) {
        newSign.SetActive(b);
    }

    public void EnterTransition() {
        gameObject.SetActive(true);
        TweenPosition tp = GetComponent<TweenPosition>();
        // Slides in from 400 units right of its current local position.
        tp.from = transform.localPosition + new Vector3(400, 0, 0);
        tp.to = transform.localPosition;
        tp.ResetToBeginning();
    }

    public int GetOdds() {
        if (!readable) {
            return 0; 
        }
        return odds;
    }
}
