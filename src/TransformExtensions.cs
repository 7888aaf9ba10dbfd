/*
 * Extension methods that read or set single parts of a Transform's position, scale and rotation.
 * The setters that change one component copy the Vector3, change one field and assign it back.
 * Vector3 is a struct and the property returns a copy, so assigning a field directly would not
 * compile. GetRotation2D maps the z angle into a signed range.
 */
using UnityEngine;

public static class TransformExtensions
{
	#region 포지션
	public static Vector3 GetPosition(this Transform tf)
	{
		return tf.position;
	}

	public static float GetPosX(this Transform tf)
	{
		return tf.position.x;
	}

	public static float GetPosY(this Transform tf)
	{
		return tf.position.y;
	}

    public static float GetLocalPosY(this Transform tf)
    {
        return tf.localPosition.y;
    }

	/// <summary>
	/// Space.Self writes localPosition; any other value writes the world position.
	/// </summary>
	public static void SetPosition(this Transform tf, Vector3 pos, Space space = Space.World)
	{
		if (space == Space.Self)
		{
			tf.localPosition = pos;
		}
		else
		{
			tf.position = pos;
		}
	}

	/// <summary>
	/// z defaults to 0, so SetPosition(x, y) also moves the object to world z = 0.
	/// </summary>
	public static void SetPosition(this Transform tf, float x, float y, float z = 0f)
	{
		var pos = tf.position;
		pos.x = x;
		pos.y = y;
		pos.z = z;
		tf.position = pos;
	}

	public static void SetX(this Transform tf, float x)
	{
		var pos = tf.position;
		pos.x = x;
		tf.position = pos;
	}

	public static void SetY(this Transform tf, float y)
	{
		var pos = tf.position;
		pos.y = y;
		tf.position = pos;
	}

	//local position
	public static void SetLocalPosition(this Transform tf, Vector3 pos)
	{
		tf.localPosition = pos;
	}

	public static void SetLocalY(this Transform tf, float y)
	{
		var pos = tf.localPosition;
		pos.y = y;
		tf.localPosition = pos;
	}

	public static void SetLocalZ(this Transform tf, float z)
	{
		var pos = tf.localPosition;
		pos.z = z;
		tf.localPosition = pos;
	}
	#endregion


	#region 스케일
	public static Vector3 GetScale(this Transform tf)
	{
		return tf.localScale;
	}

	public static float GetScaleX(this Transform tf)
	{
		return tf.localScale.x;
	}

	public static float GetScaleY(this Transform tf)
	{
		return tf.localScale.y;
	}

	/// <summary>
	/// SetScale(0) shrinks the object to nothing; UISupport uses this on popups as it parents them.
	/// </summary>
	public static void SetScale(this Transform tf, float scale)
	{
		tf.localScale = Vector3.one * scale;
	}

	public static void SetScale(this Transform tf, Vector3 scale)
	{
		tf.localScale = scale;
	}

	public static void SetScaleX(this Transform tf, float x)
	{
		var scale = tf.localScale;
		scale.x = x;
		tf.localScale = scale;
	}

	public static void SetScaleY(this Transform tf, float y)
	{
		var scale = tf.localScale;
		scale.y = y;
		tf.localScale = scale;
	}

	/// <summary>
	/// z is always set to 1, whatever it was before.
	/// </summary>
	public static void SetScale(this Transform tf, float x, float y)
	{
		tf.localScale = new Vector3(x, y, 1f);
	}
	#endregion


	#region 회전(Euler Angles)
	public static Vector3 GetRotation(this Transform tf)
	{
		// eulerAngles returns values from 0 up to 360 degrees.
		return tf.rotation.eulerAngles;
	}

	public static void SetRotation(this Transform tf, Vector3 rot, Space space = Space.World)
	{
		if (space == Space.Self)
		{
			tf.localRotation = Quaternion.Euler(rot);
		}
		else
		{
			tf.rotation = Quaternion.Euler(rot);
		}
	}

	//-180~180범위
	public static float GetRotation2D(this Transform tf, Space space = Space.World)
	{
		// Angles of 180 or more are shifted down by 360, so 270 gives -90 and 180 gives -180,
		// while 90 stays 90.
		float rot = (space == Space.Self) ? tf.localRotation.eulerAngles.z : tf.rotation.eulerAngles.z;
		if (rot >= 180)
		{
			rot = rot - 360;
		}
		return rot;
	}

	public static void SetRotation2D(this Transform tf, float rot, Space space = Space.World)
	{
		if (space == Space.Self)
		{
			// Multiplying Vector3.forward by the angle builds a rotation about z only, which
			// resets the x and y angles to 0.
			tf.localRotation = Quaternion.Euler(Vector3.forward * rot);
		}
		else
		{
			tf.rotation = Quaternion.Euler(Vector3.forward * rot);
		}
	}
	#endregion
}
