/*
 * Sprite demo that sets the Animator's Direction parameter from m_AnimDir each frame. It also
 * pushes the outline colour, thickness and outline-only keyword into the current material, and
 * hovering swaps in the outline material.
 */
using UnityEngine;

public class Girl2D : MonoBehaviour {
	public enum EAnimDir:int{
		EAD_Left = 1,
		EAD_Right,
		EAD_Up,
		EAD_Down,
	}

	public EAnimDir m_AnimDir = EAnimDir.EAD_Left;
	public Material m_MatOutline;
	public Color m_OutlineColor = Color.white;
	[Range(1.0f,3.0f)]
	public float m_OutlineThickness = 1.0f;
	public bool m_OutlineOnly;
	public bool m_RevertWhenMouseExit = true;

	Animator m_Animator;
	Material m_MatOrig;
	SpriteRenderer m_SprRdr;
	// Use this for initialization
	void Start()
	{
		m_Animator = GetComponent<Animator>();
		m_SprRdr = GetComponent<SpriteRenderer>();
		// Saved so OnMouseExit can restore it after a hover swap.
		m_MatOrig = m_SprRdr.material;
	}
	// Update is called once per frame
	void Update()
	{
		switch(m_AnimDir)
		{
			case EAnimDir.EAD_Left:
				// Each direction maps to its enum value, 1 to 4.
				m_Animator.SetInteger("Direction", 1);
				break;
			case EAnimDir.EAD_Right:
				m_Animator.SetInteger("Direction", 2);
				break;
			case EAnimDir.EAD_Up:
				m_Animator.SetInteger("Direction", 3);
				break;
			case EAnimDir.EAD_Down:
				m_Animator.SetInteger("Direction", 4);
				break;
		}

		// Applied to whatever material is current, so the settings take effect on the outline
		// material while it is shown.
		m_SprRdr.material.SetColor("_OutlineColor", m_OutlineColor);
		m_SprRdr.material.SetFloat("_OutlineThickness", m_OutlineThickness);
		if(m_OutlineOnly)
		{
			m_SprRdr.material.EnableKeyword("OUTLINE_ONLY");
		}
		else
		{
			m_SprRdr.material.DisableKeyword("OUTLINE_ONLY");
		}
	}

	void OnMouseEnter()
	{
		m_SprRdr.material = m_MatOutline;
	}

	void OnMouseExit()
	{
		if(m_RevertWhenMouseExit)
		{
			m_SprRdr.material = m_MatOrig;
		}
	}
}
