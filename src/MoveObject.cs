/*
 * Wanders in short random bursts while shown and not destroyed: each burst picks one of eight grid
 * directions, faces it and walks for 0.5 to 2 seconds before choosing again.
 */
using UnityEngine;

public class MoveObject : BaseObject
{
    private Vector3 currentWalkDir = Vector3.zero;
    public float MoveSpeed = 1f;

    private float nextWalkTime = 0f;
    private float time = 0f;
    private bool needNewWalk = true;

    void Start()
    {

    }

    protected override void OnObjectShow()
    {
        base.OnObjectShow();

        // The random start offset keeps the 0.3-second block checks of many objects from all
        // running on the same frame.
        InvokeRepeating("fixedOnBolck", Random.Range(0f, 1f), 0.3f);

        currentWalkDir = Vector3.zero;
        needNewWalk = true;
        nextWalkTime = 0f;
        time = 0f;
    }


    protected override bool NotStable()
    {
        return !MissionManager.Instance.AllProps[prop].IsStable;
    }

    // Update is called once per frame
    void Update()
    {
        if (isShow && !HaveDestroyed)
        {
            UpdateMove();
        }
    }

    void UpdateMove()
    {
        if (needNewWalk)
        {
            needNewWalk = false;
            //需要立马停下来
            nextWalkTime = Random.Range(0.5f, 2f);
            time = 0;
            currentWalkDir = Vector3.zero;
            // Integer Random.Range excludes the upper bound, so each axis is -1, 0 or 1 and the
            // loop rejects (0,0). A diagonal like (1,0,1) normalizes to (0.707,0,0.707), so every
            // direction walks at MoveSpeed.
            while (currentWalkDir.sqrMagnitude < 0.0001f)
            {
                currentWalkDir.x = Random.Range(-1, 2);
                currentWalkDir.z = Random.Range(-1, 2);
            }
            currentWalkDir.Normalize();

            Vector3 direction = -currentWalkDir;
            direction.x *= Scene.Instance.GetFlipX();
            transform.localRotation = Quaternion.LookRotation(direction);
        }
        else
        {
            Walk(Time.deltaTime * MoveSpeed * currentWalkDir);
            //如果超出了时间，则停下

            time += Time.deltaTime;
            if (time > nextWalkTime)
            {
                needNewWalk = true;
            }
        }
    }
}
