/*
 * Base for confirm dialog layouts; subclasses override Awake and parameter setup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ConfirmLayout : MonoBehaviour
{
	protected virtual void Awake()
	{

	}

	public virtual void SetupConfirmLayoutParams(ConfirmLayoutParams confirmLayoutParams)
	{
		
	}
}
