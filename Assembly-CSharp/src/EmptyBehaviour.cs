/*
 * Adds no behaviour of its own to TagPrefabDestroyer: Start, Update and constructor are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmptyBehaviour : TagPrefabDestroyer
{
	private void Start()
	{
	}

	public EmptyBehaviour()
	{
	}

	private void Update()
	{
	}
}
