/*
 * Enemy that waits until the stone comes within AttackDistance, then repeatedly re-aims, turns to
 * face it and walks toward it every frame at MoveSpeed. Touching a normal stone kills it; other
 * statuses and broken stone go through the shared notify handlers.
 */
using UnityEngine;

public class RushObject : BaseObject {

	public float AttackDistance = 30f;
	public float MoveSpeed = 8f;

	// Use this for initialization
	void Start () {
		
	}

	[SerializeField]
	bool isAttackting = false;


	public override void init ()
	{
		base.init ();
		isAttackting = false;
	}
	// Update is called once per frame
	void Update () {
		if (isShow && !HaveDestroyed)
		{
			if (!isAttackting)
			{
				if (GetDistanceToStoneSqr() < AttackDistance*AttackDistance)
				{
					isAttackting = true;
					// These three invokes run until DestroyIt or PropManager.DestroyProp cancels
					// them.
					InvokeRepeating("updateNormalVectorToStone", 0f, 0.2f);
					InvokeRepeating("fixedOnBolck", Random.Range(0f, 1f), 0.3f);
					InvokeRepeating("UpdateRotation", 0, 0.2f);
				}
			} 
			
			if (isAttackting)
			{
				if(HaveDestroyed)
				{
					return ;
				}

				if (!MeshRendererGO.renderer.isVisible)
				{
					gameObject.SetActive(false);
				}

				Vector3 tempVect = normalVectorToStone;
				// Scaled by deltaTime × MoveSpeed so the walking speed does not depend on frame
				// rate.
				tempVect *= Time.deltaTime * MoveSpeed;
				Walk(tempVect);
			}
		}
	}

	void UpdateRotation()
	{
		Vector3 direction = -normalVectorToStone;
		direction.x *= Scene.Instance.GetFlipX();
		transform.localRotation = Quaternion.LookRotation(direction);
	}

	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.layer == 13) //Stone
		{
			if(HaveDestroyed)
			{
				return ;
			}
			Stone stone = GameManager.Instance.CurrentStone;
			if (stone.TheStoneStatus == StoneStatus.Normal)
			{
				stone.TheStoneStatus = StoneStatus.Dead;
			}
			else 
			{
				NotifyStoneCollision(collision.contacts[0].point);
			}
		} else   if (collision.gameObject.layer == 16) //Broken Stone
		{
			if(HaveDestroyed)
			{
				return ;
			}
			NotifyBrokenStoneCollision();
		}
	}

	protected override void DestroyIt(Vector3 position, bool canHitOther)
	{
		// The guard prevents scoring twice; the invokes are cancelled only after the base
		// destruction has run.
		if (HaveDestroyed)
		{
			return;
		}

		base.DestroyIt(position, canHitOther);

		CancelInvoke("fixedOnBolck");
		CancelInvoke("UpdateRotation");
		CancelInvoke("updateNormalVectorToStone");
	}
}
