/*
 * Builds child objects from a serialized list of prefab names and placements, then shows only the
 * animated sprites tagged with the current state. Awake runs Recover first, which fills the sprite
 * list and the state-to-sprites map. Only after that does setting State work as intended: the
 * setter stops and hides every recorded sprite, then activates and plays those mapped to the new
 * state.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimatedSpritesManage : MonoBehaviour 
{
	public string DefaultState;
	
	public string State 
	{
		get
		{
			return _state;
		}
		set
		{
			// Setting the same state again does nothing, so sprites that are already playing are
			// not restarted.
			if (_state == value)
			{
				return;
			}
			_state = value;
			
			// A state with no tagged sprites gets an empty list, so switching to it hides every
			// managed sprite.
			if (!_stateAnimatedSpriteDictionary.ContainsKey(value))
			{
				_stateAnimatedSpriteDictionary.Add(_state,new List<tk2dAnimatedSprite>());
			}
			
			foreach (var animatedSprite in _animatedSprites)
			{
				animatedSprite.Stop();
				animatedSprite.gameObject.SetActive(false);
			}
			
			foreach (var animatedSprite in _stateAnimatedSpriteDictionary[_state])
			{
				animatedSprite.gameObject.SetActive(true);
				animatedSprite.Play();
			}
		}
	}
	private string _state;
	
	public List<NameAndTransformPair> NameAndTransformPairs = new List<NameAndTransformPair>();
	
	private readonly List<tk2dAnimatedSprite> _animatedSprites = new List<tk2dAnimatedSprite>();
	
	private readonly Dictionary<string,List<tk2dAnimatedSprite>> _stateAnimatedSpriteDictionary = new Dictionary<string, List<tk2dAnimatedSprite>>();
	
	protected void Awake()
	{
		Recover();
		if (string.IsNullOrEmpty(DefaultState))
		{
			return;
		}
		State = DefaultState;
	}
	
	protected void Recover()
	{
		foreach (var nameAndTransformPair in NameAndTransformPairs)
		{
			var newObject = PrefabProvider.Instance.GetCopyOfPrefab(nameAndTransformPair.Name);

			var newTransform = newObject.transform;
			newTransform.parent = transform;
			newTransform.localPosition = nameAndTransformPair.LocalPosition;
			newTransform.localEulerAngles = nameAndTransformPair.LocalEulerAngles;
			newTransform.localScale = Vector3.one;
			// The transform keeps unit scale, and the pair's scale is applied to the sprite's own
			// scale instead.
			newTransform.GetComponent<tk2dBaseSprite>().scale = nameAndTransformPair.LocalScale;
			
			var animatedSpiteComponent = newObject.GetComponent<tk2dAnimatedSprite>();
			
			// Objects without an animated sprite stay placed and visible, but State never touches
			// them.
			if (animatedSpiteComponent == null)
			{
				continue;
			}
			
			_animatedSprites.Add(animatedSpiteComponent);
			// For example, "Idle|Walk" adds the sprite to both lists, and empty pieces such as the
			// one in "Idle||Walk" are skipped.
			var stateNames = nameAndTransformPair.StateName.Split('|');
			foreach (var iterStateName in stateNames)
			{
				if (string.IsNullOrEmpty(iterStateName))
				{
					continue;
				}
				
				if (!_stateAnimatedSpriteDictionary.ContainsKey(iterStateName))
				{
					_stateAnimatedSpriteDictionary.Add(iterStateName,new List<tk2dAnimatedSprite>());
				}
				
				_stateAnimatedSpriteDictionary[iterStateName].Add(animatedSpiteComponent);
			}
		}
	}
}
