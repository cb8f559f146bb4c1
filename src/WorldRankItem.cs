/*
 * Fills one world-ranking row with a rank and score, and switches its background to mark the
 * player's own entry.
 */
using UnityEngine;

public class WorldRankItem : MonoBehaviour {

	public UILabel ranklbl;
	public UILabel scorelbl;
	public UISprite BG;
	public UISprite MyscoreBG;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Show(int rank, int score, bool yourself)
	{

		gameObject.SetActive(true);
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
		// The rank is zero-padded to ten digits, so rank 42 gives "WorldRankItem0000000042".
		// Sorting rows by name then follows rank order.
		gameObject.name = "WorldRankItem" + rank.ToString("0000000000");
		ranklbl.text = rank.ToString();
		scorelbl.text = Utility.GetFormatNumber(score);
		if(yourself)
		{
			BG.gameObject.SetActive(false);
			MyscoreBG.gameObject.SetActive(true);
		}
		else
		{
			BG.gameObject.SetActive(true);
			MyscoreBG.gameObject.SetActive(false);
		}
	}

}
