/*
 * Static helpers shared by the game's scripts: hierarchy and bounds queries, number formatting and
 * random rolls, touch-region tests, placement of NGUI widgets over 3D points, localized text,
 * matrix decomposition, and widget or material effects. No state is kept apart from the
 * SteerAreaSize constant, which the jump and steer touch tests share so that both split the screen
 * at the same height. UI placement reads SceneCamera.Instance and UIManager.Instance, so those
 * must exist first. The IEnumerator helpers do nothing until a MonoBehaviour runs them with
 * StartCoroutine.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class Utility
{
    /// <summary>
    /// Fraction of screen height, measured from the bottom, that forms the steering strip;
    /// everything above it is the jump area.
    /// </summary>
    const float SteerAreaSize = 1f/5f;

    #region ObjectTransform
    public static GameObject GetTopParent(GameObject obj)
    {
        GameObject parentNode = obj;
        // Returns obj itself when it has no parent.
        while (parentNode.transform.parent != null)
        {
            parentNode = parentNode.transform.parent.gameObject;
        }
        return parentNode;
    }
    #endregion


    #region NumberMatch
    /*
     * Format score as 1,234,567
    */
    public static string GetFormatNumber(int number)
    {
        // The trailing 0 makes zero print as "0", and the group separator comes from the current
        // culture.
        return ((decimal)number).ToString("#,##0");
    }
    
    /*
     * should return result according to prorobility, in range [0,1]
     * 
    */
    public static bool Probability(float happen)
    {
        int round_should = Random.Range(0, 10000);
        // Random.Range with ints excludes 10000, so rolls are 0..9999; happen 0.25 gives a
        // threshold of 2500 and succeeds on 2500 of the 10000 outcomes, 0 never succeeds and 1
        // always does.
        return round_should < (int)(happen * 10000);
    }
    #endregion


    #region TouchRect
    public static bool IsTouchingUI(Vector3 screenPos) {
        Camera cam = UIManager.Instance.UICamera;
        Ray ray = cam.ScreenPointToRay(screenPos);
        // The mask 1 << 8 limits the hit test to colliders on layer 8.
        return Physics.Raycast(ray, Mathf.Infinity, 1 << 8);
    }

    public static bool IsTouchingJumpArea(Vector3 touchPosition)
    {
        float ScreenHeight = Screen.height;
        // With height 1000 the threshold is 200, so a touch at y 250 counts as jump; a touch
        // exactly at 200 is neither jump nor steer.
        if (touchPosition.y > SteerAreaSize * ScreenHeight)
        {
            return true;;
        }
        return false;
    }
    
    /// <summary>
    /// Returns -1 for the left half of the bottom strip, 1 for the right half and 0 elsewhere; with
    /// width 800, x 300 gives -1 and x 400 gives 1.
    /// </summary>
    public static int GetTouchSteerArea(Vector3 touchPosition)
    {
        float ScreenWidth = Screen.width;
        float ScreenHeight = Screen.height;
        if (touchPosition.y < SteerAreaSize * ScreenHeight)
        {
            if (touchPosition.x < 0.5f * ScreenWidth)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }
        return 0;
    }
    #endregion


    #region UI
    // Transform a world position into a NGUI UI position, used for placing UI on 3d world
    public static Vector3 WorldPositionToUIPosition(Vector3 worldPosition)
    {
        // Viewport coordinates are camera-independent, which lets the same screen spot be
        // re-projected through the UI camera; z carries the distance from the scene camera.
        Vector3 position1 = SceneCamera.Instance.camera.WorldToViewportPoint(worldPosition);
        Vector3 position2 = UIManager.Instance.UICamera.ViewportToWorldPoint(position1);
        return position2;
    }


    public static void SetUIPosition(Vector3 worldPosition, GameObject go)
    {
        go.transform.position = Utility.WorldPositionToUIPosition(worldPosition);
        Vector3 pos = go.transform.localPosition;
        // Flattening local z keeps the widget in the UI panel's plane whatever depth the
        // projection produced.
        pos.z = 0;
        go.transform.localPosition = pos;
    }
    #endregion


    #region Rendering
    // Gets bounds of gameObject and children
    public static Bounds GetCombineColliderBound(GameObject go)
    {
        Bounds bound;

        Collider[] childrenColliders = go.GetComponentsInChildren<Collider>();
        // Seeding from the first collider keeps the box from also enclosing the origin, so go
        // needs at least one collider in its hierarchy.
        bound = childrenColliders[0].bounds;
        foreach (Collider c in childrenColliders)
        {
            bound.Encapsulate(c.bounds);
        }
        return bound;
    }

    public static Bounds GetCombineRenderBound(GameObject go)
	{
		Bounds bound = new Bounds ();
		
		Renderer[] renders = go.GetComponentsInChildren<Renderer> ();

		// With no renderers the default zero-size bounds at the origin are returned.
		if (renders == null || renders.Length == 0)
			return bound;

		bound = renders [0].bounds;
		foreach (Renderer c in renders)
		{
			bound.Encapsulate(c.bounds);
		}

		return bound;

	}

    public static int CalRewardGold(int score)
    {
        // Square root truncated toward zero: a score of 150 gives 12.
        return (int)Mathf.Sqrt(score);
    }
    #endregion

    #region Language
    public static bool IsChineseLanguage()
    {
        // Compares the localized value of the "Language" key, so the answer follows the loaded
        // language table.
        return Localization.Get("Language") == "Chinese";
    }
    #endregion


    public static void SetMissionDescAndPropNameAndDesc(UILabel MissionDesc ,UILabel propName,UILabel propDesc, bool unlocked,Mission miss)
    {
        MissionDesc.text = MissionManager.GetMissionDesc(miss);
        // The mission's UnlockPropIndex picks the prop from AllProps; locked missions show
        // placeholder texts instead of the prop's own.
        propName.text = unlocked? Localization.Get(MissionManager.Instance.AllProps[miss.UnlockPropIndex].Name): Localization.Get("unknown");
        propDesc.text = unlocked? Localization.Get(MissionManager.Instance.AllProps[miss.UnlockPropIndex].Desc):Localization.Get("completeGoalFindMore");
    }
    #region Calculation
    // assume the matrix only contains Tranlation, Rotation, Scale
    public static Quaternion GetRotation(Matrix4x4 matrix)
    {
        // Column 2 is the transformed forward axis and column 1 the up axis; LookRotation uses
        // only their directions, so scale does not change the result.
        return
            Quaternion.LookRotation(matrix.GetColumn(2), matrix.GetColumn(1));
    }

    public static Vector3 GetPosition(Matrix4x4 matrix)
    {
        var x = matrix.m03;
        var y = matrix.m13;
        var z = matrix.m23;

        return new Vector3(x, y, z);
    }

    public static Vector3 GetScale(Matrix4x4 m)
    {
        // Each column is a basis axis stretched by its scale, so its length is that axis's scale.
        Vector3 scale = new Vector3(m.GetColumn(0).magnitude, m.GetColumn(1).magnitude, m.GetColumn(2).magnitude);
        return scale;
    }
    #endregion Calculation

    #region Effect

    public static void SetAllWidgetsColor(GameObject go, Color color)
    {
        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget widget in widgets)
        {
            widget.color = color;
        }
    }

    /// <summary>
    /// Enable all widgets in gameobject and its children
    /// </summary>
    public static void EnableButton(GameObject go, bool enable)
    {
        // Passing true includes inactive widgets, while the button lookups below use the default
        // and find only active ones.
        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
        foreach (UIWidget w in widgets)
        {
            if (w is UISprite || w is UILabel)
            {
                Color c = w.color;
                // Only alpha changes, so each widget keeps its own tint.
                c.a = enable? 1f : 0.3f;
                w.color = c;
            }
        }
        
        UIButtonMessage[] buttonMessages = go.GetComponentsInChildren<UIButtonMessage>();
        foreach (UIButtonMessage button in buttonMessages)
        {
            button.enabled = enable;
        }
        
        UIButton[] buttons = go.GetComponentsInChildren<UIButton>();
        foreach (UIButton b in buttons)
        {
            b.enabled = enable;
        }
    }

   public static IEnumerator _MakeCollisionColorAnimation(float colorSpeed, GameObject gameObject, Color targetColor)
	{
		// Starting at -π/2 makes sine run from -1 up to 1 and back over 2π, so alpha goes 0 to 1
		// to 0; with colorSpeed π the flash lasts two seconds.
		float startAnimAngle = -Mathf.PI / 2f;
        Renderer[] allrender = gameObject.GetComponentsInChildren<Renderer>();

        List<Color> allRenderEmission = new List<Color>();
        foreach(Renderer ren in allrender)
        {
            // Originals are cached per renderer in the same order as allrender so they can be
            // blended from and restored by index.
            allRenderEmission.Add(ren.material.GetColor("_Emission"));
        }

        while (startAnimAngle <  3f * Mathf.PI / 2f)
		{
            float alpha = Mathf.Sin(startAnimAngle)  * 0.5f + 0.5f;
			startAnimAngle += Time.deltaTime * colorSpeed;
            for (int i=0; i < allrender.Length; i++) {
                Color c = Color.Lerp(allRenderEmission[i], targetColor, alpha);
                // Renderers destroyed during the animation are skipped.
                if (allrender [i] != null)
                    allrender[i].material.SetColor ("_Emission", c);
            }
			yield return null;
		}
		// reset old color
		for (int i=0; i < allrender.Length; i++) {
            if (allrender[i] != null)
                allrender [i].material.SetColor ("_Emission", allRenderEmission[i]);
		}
	}
    #endregion

   public static IEnumerator WaitForSecond(float FadeOutTime)
   {
	   float beginTime = Time.realtimeSinceStartup;
	   // Real time keeps the wait running when Time.timeScale is zero or changed.
	   while (Time.realtimeSinceStartup - beginTime < FadeOutTime) {
		   yield return null;
	   }
   }

    #region MATH

   public static int Float2Int(float value)
   {
		int toInt = (int)value;
		// Positive values round half down: 2.7 becomes 3, 2.5 stays 2.
		if (value - toInt > 0.5f)
		{
			toInt++;
		}
		return toInt;
   }

   /// <summary>
   /// Each pass moves a random remaining element to the end of the same list instance, so callers
   /// holding the list see it reordered.
   /// </summary>
   public static void Shuffle(ref List<int> array)
   {
        List<int> temp = new List<int>();
        temp.AddRange(array);
        array.Clear();
        while (temp.Count > 0)
        {
            int index = Random.Range(0, temp.Count);
            array.Add(temp[index]);
            temp.RemoveAt(index);
        }
   }

   /// <summary>
   /// Custome LookRotation function for better align camera
   /// </summary>
   public static Quaternion MyLookRotation(Vector3 forward, bool flip)
   {
       // forward should be unit length, or Acos gets a value outside -1..1. Acos gives 0..180, and
       // z below 0 mirrors it.
       float flag = Vector3.Dot(forward, Vector3.right);
       float angle = Mathf.Acos(flag) * Mathf.Rad2Deg;

       // For example forward (0,0,-1) gives 90 from Acos, flipped to -90 here, so the result turns
       // +90 degrees about Y.
       if (forward.z < 0)
       {
           angle = -angle;
       }
          
       Quaternion q = new Quaternion();
       // Only yaw is produced; pitch and roll stay zero.
       q.SetEulerAngles(0, -angle * Mathf.Deg2Rad, 0);  // The new LookRotation; SetEulerAngles takes radians
       return q;
   }

    #endregion
}
