/*
 * Keeps imageButton enabled only while no input that is active in the hierarchy has empty text,
 * rechecking whenever a subscribed input changes.
 */
using KBN;
using System;
using UnityEngine;

public class CheckInput : MonoBehaviour
{
	public UIImageButton imageButton;

	public UIInput[] inputs;

	private bool bInit;

	private void Start()
	{
		this.Init();
	}

	private void Init()
	{
		if (this.bInit)
		{
			return;
		}
		for (int i = 0; i < this.inputs.Length; i++)
		{
			UIInput uIInput = this.inputs[i];
			if (uIInput.gameObject.activeInHierarchy)
			{
				// bInit is set only when an active input is found, so if none is active, Init runs
				// again on the next OnEnable.
				this.bInit = true;
				this.OnInputChanged(uIInput, string.Empty, string.Empty);
				uIInput.OnChanged += new Action<UIInput, string, string>(this.OnInputChanged);
			}
		}
	}

	public void OnInputChanged(UIInput input, string preStr = "", string mText = "")
	{
		this.imageButton.isEnabled = !this.IsEmpty();
	}

	private bool IsEmpty()
	{
		bool result = false;
		for (int i = 0; i < this.inputs.Length; i++)
		{
			UIInput uIInput = this.inputs[i];
			// Inactive inputs never count as empty.
			if (uIInput.gameObject.activeInHierarchy && this.inputs[i].text == string.Empty)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	private void OnEnable()
	{
		this.Init();
	}

	private void OnDisable()
	{
	}
}
