/*
 * Hazard that kills a normal stone on contact by pushing it away and marking it dead, lets an
 * invincible stone pass by switching off its own collider, and does nothing to a protected one.
 */
using UnityEngine;

public class Thorn : MonoBehaviour 
{
	public const float PushForce = 35000;

    public bool isLittleThorn = false;
    
    void Start()
    {

    }

	/// <summary>
	/// Turns back on a collider that an invincible stone switched off.
	/// </summary>
	void OnEnable()
	{
		collider.enabled = true;		
	}

   
	void OnCollisionEnter (Collision collision)
	{
		if (collision.gameObject.layer != 13)
		{
			return ;
		}
		Stone stone = GameManager.Instance.CurrentStone;
		if (stone != null)
		{
			if (stone.TheStoneStatus == StoneStatus.Normal)
			{
				AddDeadForce(isLittleThorn ? new Vector3(0, 0.31f, 0.61f) : -collision.contacts[0].normal);
				stone.TheStoneStatus = StoneStatus.Dead;
			}
			else if (stone.TheStoneStatus == StoneStatus.Invincible)
			{
				//纯无敌无效
				collider.enabled = false;
            }
            else if (stone.TheStoneStatus == StoneStatus.Protected)
            {
				//保护态保护
            }
		} 
	}

	void OnCollisionStay(Collision collision)
	{
		OnCollisionEnter (collision);
	}

	/// <summary>
	/// Impulse of 35000 times forceDir; Mine uses it too.
	/// </summary>
	public static void AddDeadForce(Vector3 forceDir)
	{
		GameManager.Instance.CurrentStone.rigidbody.AddForce(PushForce * forceDir, ForceMode.Impulse);
	}
}
