// Stand-in for the NGUI UI plug-in: only the members the game calls, as plain state. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}

public class UISprite : MonoBehaviour
{
	float mFillAmount = 1f;

	// The filled part of the sprite, kept between 0 and 1.
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp(value, 0f, 1f); }
	}

	public bool invert;
}

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;
}

public class UICamera : MonoBehaviour
{
	static List<UICamera> list = new List<UICamera>();

	// The camera of the first enabled UICamera, or null when there is none.
	public static Camera mainCamera
	{
		get
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] != null)
					return list[i].GetComponent<Camera>();
			}
			return null;
		}
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}
