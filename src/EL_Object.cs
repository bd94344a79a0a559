/*
 * Base component whose Awake and Update do nothing, for subclasses to override.
 */
using UnityEngine;

/// <summary>
/// オブジェクト基底
/// </summary>
public class EL_Object : MonoBehaviour
{
	protected virtual void Awake()
	{
	}

	protected virtual void Update()
	{
	}
}
