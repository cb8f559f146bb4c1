/*
 * Enemy that, once the stone is within AttackDistance, fires pooled mines from FireFrom[0] toward
 * FireFrom[1] on a repeating timer, skipping shots while it is not visible.
 */
using UnityEngine;

public class Tank : BaseObject {

    public const int TankPropIndex = 4;

	public Transform[] FireFrom;
	public GameObject MinePrefab;
	public float AttackDistance = 40f;
	public float AttackInterval = 3f;
    public float AttackIntervalMin = 1f;
    Vector3 attackDirection;

	public float FireForceFrom = 40000;
	public float FireForceTo = 50000;

	private bool isAttackting = false;

	public override void init ()
	{
		base.init ();
		isAttackting = false;
	}

	// Update is called once per frame
	void Update () 
	{
		if (isShow && !HaveDestroyed)
		{
			if (!isAttackting)
			{
				if (GetDistanceToStoneSqr() < AttackDistance*AttackDistance)
				{
					isAttackting = true;
                    // The interval shrinks with difficulty, e.g. factor 0.5 gives 2 s; the first
                    // shot comes at a random time within one interval.
                    float interval = Mathf.Lerp(AttackInterval, AttackIntervalMin, GameManager.Instance.GetCurrentDifficultyFactor());
                    InvokeRepeating("Fire", Random.Range(0f, interval), interval);

					// Needs at least two FireFrom points; the direction is fixed when the attack
					// starts.
					attackDirection = FireFrom[1].position - FireFrom[0].position;
					attackDirection.Normalize();
				}
			}
		}
	}

	void Fire()
	{
		if(!MeshRendererGO.renderer.isVisible)
		{
			return;
		}

		//Fire 

		animator.CrossFade("Fire", 0f);

		GameObject newPro = PropManager.Instance.GetOrCreateProp(Mine.MinePropIndex);
        // Must follow GetOrCreateProp, whose Mine.init makes the body kinematic; a kinematic body
        // would ignore the impulse below.
        newPro.rigidbody.isKinematic = false;
        newPro.transform.parent = transform.parent;
        newPro.transform.position = FireFrom[0].position;
        newPro.transform.localScale = PropManager.Instance.GetPropScale(Mine.MinePropIndex);
        newPro.rigidbody.AddForce(Random.Range(FireForceFrom, FireForceTo) * attackDirection, ForceMode.Impulse);
	}
}
