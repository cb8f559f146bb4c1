/*
 * A gold pickup that drifts toward the stone while BuffManager allows sucking and the stone is
 * within sucker range. Touching layer 13 awards gold, plays a sound, flashes the stone, counts
 * mission progress and destroys the pickup. Touching layer 9 reparents the pickup so it moves with
 * that object.
 */
using UnityEngine;

public class BigGold : MonoBehaviour
{
    // Use this for initialization
    bool haveParent = false;
    /// <summary>
    /// Amount added both to gold and to the GetGold mission counter.
    /// </summary>
    public int NumberGold = 3;
    public int SoundIndex = 72;
    void Start()
    {

    }

    // Update is called once per frame
    public float SuckSpeed = 30f;
    void Update()
    {
        if (BuffManager.Instance.CanSuck())
        {
            float sourceDis = BuffManager.Instance.GetCoinSuckerDistance();
            Vector3 dis = GameManager.Instance.CurrentStone.Position - transform.position;
            float distance = dis.sqrMagnitude;
            if (distance < sourceDis * sourceDis)
            {
                dis.Normalize();
                // The pickup moves straight at SuckSpeed units per second: 30 × 0.016 ≈ 0.48 per
                // frame at 60 fps.
                Vector3 pos = transform.position + dis * Time.deltaTime * SuckSpeed;
                transform.position = pos;
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == 13)
        {
            GameManager.Instance.AddGold(NumberGold);
            SoundManager.Instance.PlayShortSound(transform.position, SoundIndex);
            GameManager.Instance.CurrentStone.PlayCollisionColorAnimation(Color.yellow, 0.3f);
            MissionManager.Instance.AddMissionNumber(MissionType.GetGold, NumberGold);
            Destroy(gameObject);
        }
        else
        {
            if (collision.gameObject.layer == 9)
            {
                if (collision.gameObject.transform.parent!=null)
                {
                    // Attaches to the hit object's parent when it has one, otherwise to the object
                    // itself.
                    gameObject.transform.parent = collision.gameObject.transform.parent;                   
                }
                else
                {
                    gameObject.transform.parent = collision.gameObject.transform; 
                }
            }
        }
    }
}
