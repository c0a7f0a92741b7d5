/*
 * Serializable pairing of a state name with an animation name.
 */
using System;

[Serializable]
public class StateAnimatePair 
{
	public string State;
	
	public string Animate;
}
