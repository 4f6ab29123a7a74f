/*
 * Keeps a singleton registry that links each target Gameplay, keyed by its _Id, to the source
 * Gameplay objects that control it. Each source carries an enabled flag, set when the string forms
 * of a required and a current trigger state match. Sources register through
 * RegisterGameplayTrigger and later flip their flag through UpdateTriggerGamePlayRequirement,
 * while targets ask ConfirmTriggerGameplayRequirement whether all their sources are enabled. The
 * same registerGameplay list stores rotation and lever position per target or source, and the
 * readers fall back to the live object when nothing is registered. A separate guid dictionary
 * records validator completion, and a list tracks GameplayTrigger components.
 */
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

public class GamePlayController : MonoBehaviour
{
	public static GamePlayController Instance;
	public Dictionary<string, bool> GameplayValidatorTriggerList { get; set; } = new();
	public List<GameplayTrigger> GameplayTriggersList { get; set; } = new();
	private void OnEnable()
	{
		// UnityEngine.Object converts to false when it is null or destroyed, so a destroyed former
		// singleton gets replaced. Any other live duplicate destroys its own GameObject.
		if (Instance == false)
		{
			Instance = this;
		}
		else if (Instance != this)
		{
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// ProtoBuf identifies fields by these member numbers, not by declaration order. Renumbering
	/// would stop previously serialized data from mapping back onto the same fields.
	/// </summary>
	[System.Serializable][ProtoContract]
	public class KeyGameplay
	{
		[ProtoMember(1)]
		public string name;
		[ProtoMember(4)]
		public List<ArrayOfValueGameplay> arrayOfValueGameplays = new List<ArrayOfValueGameplay>();
		[ProtoMember(2)]
		public Vector3 rotation;
		[ProtoMember(3)]
		public string _IdKeyGameplay;
		[ProtoMember(5)]
		public bool isLeverUp;
	}
	/// <summary>
	/// One controller entry under a KeyGameplay target. _IdValueGameplay holds the source's _Id,
	/// and isEnabled records whether the source's state matched the requirement at its last
	/// register or update.
	/// </summary>
	[System.Serializable][ProtoContract]
	public class ArrayOfValueGameplay
    {
        [ProtoMember(20)]
        public string name;
        [ProtoMember(21)]
        public string _IdValueGameplay;
        [ProtoMember(22)]
        public bool isEnabled;
        [ProtoMember(23)]
        public bool isTriggered;
		[ProtoMember(24)]
		public bool isLeverUp;
	}
	/// <summary>
	/// Serializable registry of targets. RegisterGameplayTrigger adds a target _Id at most once,
	/// and adds a source _Id at most once per target.
	/// </summary>
	public List<KeyGameplay> registerGameplay = new List<KeyGameplay>();


	/// <summary>
	/// A single _value object is built here and added to every target's list. Changing isEnabled or
	/// isLeverUp on it through one target therefore changes it for all targets registered in this
	/// call.
	/// </summary>
	public void RegisterGameplayTrigger(Gameplay source, Gameplay[] target, GameplayTrigger.TriggerStateRequired requiredStateActivation, GameplayTrigger.TriggerStateCurrent currentStateActivation)
	{
		bool _isEnabled = false;
		if (EnumToString.ReturnTriggerStateRequiredString(requiredStateActivation) == EnumToString.ReturnTriggerStateCurrentString(currentStateActivation))
		{
			_isEnabled = true;
		}
		ArrayOfValueGameplay _value = new ArrayOfValueGameplay();
		_value.isEnabled = _isEnabled;
		_value._IdValueGameplay = source._Id;
		_value.name = source.name;
		_value.isLeverUp = source.isLeverUp;


		// All targets are checked before any are registered, so a null element aborts the whole
		// call with nothing half-added.
		foreach (Gameplay gameplayTarget in target)
		{
			if (gameplayTarget == null)
			{
				Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "The array is not empty but at least one value is null! Please fix (source.name?): " + source.name + " source._Id: " + source._Id, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
				return;
			}
		}


		foreach (Gameplay gameplayTarget in target)
		{
			string _keyGameplay = gameplayTarget._Id;
			Vector3 _rotation = gameplayTarget.rotatingPoint != null ? gameplayTarget.rotatingPoint.eulerAngles : Vector3.zero;
			// An empty registry takes the same add path as a target that is not found below.
			if (registerGameplay.Count == 0)
			{
				registerGameplay.Add(new KeyGameplay
				{
					name = gameplayTarget.name,
					_IdKeyGameplay = _keyGameplay,
					arrayOfValueGameplays = new List<ArrayOfValueGameplay>{ _value },
					rotation = _rotation,
					isLeverUp = gameplayTarget.isLeverUp
				});
			}
			else
			{
				bool _isThere = false;
				int _position = 0;
				for(int a = 0; a < registerGameplay.Count; a++)
				{
					if (registerGameplay[a]._IdKeyGameplay == _keyGameplay)
					{
						_position = a;
						_isThere = true;
						break;
					}
				}

				if (!_isThere)
				{
					registerGameplay.Add(new KeyGameplay
					{
						name = gameplayTarget.name,
						_IdKeyGameplay = _keyGameplay,
						arrayOfValueGameplays = new List<ArrayOfValueGameplay>{ _value },
						rotation = _rotation,
						isLeverUp = gameplayTarget.isLeverUp
					});
				}
				else
				{
					_isThere = false;
					// If this source is already listed under the target, the old entry stays and
					// the new _value is dropped. For example, a re-registration whose states now
					// match does not set the old isEnabled to true; only
					// UpdateTriggerGamePlayRequirement changes it.
					for(int a = 0; a < registerGameplay[_position].arrayOfValueGameplays.Count; a++)
					{
						if(registerGameplay[_position].arrayOfValueGameplays[a]._IdValueGameplay == _value._IdValueGameplay)
						{
							_isThere = true;
						}
					}

					if (!_isThere)
					{
						registerGameplay[_position].arrayOfValueGameplays.Add(_value);
					}
				}
			}
		}
	}

	/// <summary>
	/// Counts source entries across all matching targets. The result is true only if every entry is
	/// enabled and at least one exists. For example, three sources with two enabled gives 2 versus
	/// 3, so the result is false. Unregistered targets add nothing, so with no registrations the
	/// result is false.
	/// </summary>
	public bool ConfirmTriggerGameplayRequirement(params Gameplay[] target)
    {
		bool result = false;
		int _maximumAmountOfEnabled = 0;
		int _amountOfTimeEnabled = 0;
		foreach (Gameplay gr in target)
        {
			string _keyGameplay = gr._Id;

			for (int a = 0; a < registerGameplay.Count; a++)
            {
				if (registerGameplay[a]._IdKeyGameplay == _keyGameplay)
				{
					for (int b = 0; b < registerGameplay[a].arrayOfValueGameplays.Count; b++)
					{
						_maximumAmountOfEnabled++;
						if (registerGameplay[a].arrayOfValueGameplays[b].isEnabled == true)
						{
							_amountOfTimeEnabled++;
						}
					}
				}
            }
		}
		if (_amountOfTimeEnabled == _maximumAmountOfEnabled && _amountOfTimeEnabled != 0)
		{
			result = true;
		}
		return result;

	}

	/// <summary>
	/// Searches the targets' source lists for this object's _Id and returns the isEnabled of the
	/// first match in list order, or false if it never registered as a source.
	/// </summary>
	public bool ConfirmTriggerGameplayRequirementInstance(Gameplay target)
	{
		string _keyGameplay = target._Id;


		for (int a = 0; a < registerGameplay.Count; a++)
		{
				for (int b = 0; b < registerGameplay[a].arrayOfValueGameplays.Count; b++)
				{
					if (registerGameplay[a].arrayOfValueGameplays[b]._IdValueGameplay == _keyGameplay)
					{
						return registerGameplay[a].arrayOfValueGameplays[b].isEnabled;
					}
				}
		}
		
		return false;

	}

	/// <summary>
	/// Only the first target in the array that is found in the registry decides the result: true
	/// when it has more than one source. Later targets are not examined.
	/// </summary>
	public bool ReturnIfMultipleControllers(Gameplay[] target)
    {
		foreach (Gameplay gr in target)
		{
			
			string _keyGameplay = gr._Id;
			for (int a = 0; a < registerGameplay.Count; a++)
            {
				if (registerGameplay[a]._IdKeyGameplay == _keyGameplay)
				{
					return registerGameplay[a].arrayOfValueGameplays.Count > 1;
				}
            }
		}
		return false;
	}

	/// <summary>
	/// The two state parameters come in the opposite order to RegisterGameplayTrigger. Null targets
	/// are skipped here, whereas registration aborts on them.
	/// </summary>
	public void UpdateTriggerGamePlayRequirement(Gameplay source, Gameplay[] target, GameplayTrigger.TriggerStateCurrent currentStateActivation, GameplayTrigger.TriggerStateRequired requiredStateActivation)
    {
		foreach (Gameplay gr in target)
		{
			if (gr == null)
			{
				continue;
			}
			string _keyGameplay = gr._Id;
			for (int a = 0; a < registerGameplay.Count; a++)
            {
				if (registerGameplay[a]._IdKeyGameplay == _keyGameplay)
				{
					for (int b = 0; b < registerGameplay[a].arrayOfValueGameplays.Count; b++)
					{
						if (registerGameplay[a].arrayOfValueGameplays[b]._IdValueGameplay == source._Id)
						{
							bool _isEnabled = false;
							
							if (EnumToString.ReturnTriggerStateRequiredString(requiredStateActivation) == EnumToString.ReturnTriggerStateCurrentString(currentStateActivation))
							{
								_isEnabled = true;
							}
							else
							{
								_isEnabled = false;
							}
							registerGameplay[a].arrayOfValueGameplays[b].isEnabled = _isEnabled;
						}
					}
				}
            }
		}
	}
	/// <summary>
	/// Inserts the guid, or overwrites the stored flag if the guid is already present.
	/// </summary>
	public void RegisterGameplayValidator(string guid, bool isCompleted)
    {
		if (!GameplayValidatorTriggerList.TryAdd(guid, isCompleted))
		{
			GameplayValidatorTriggerList[guid] = isCompleted;
		}
	}

	public bool ReturnGameplayValidatorIsCompleted(string guid)
    {
        if (GameplayValidatorTriggerList.TryGetValue(guid, out bool _isCompleted))
        {
			return _isCompleted;
        }
		//If not registered, keep going. Safety
		return false;
    }

	/// <summary>
	/// Only changes existing target entries. An unregistered object is left untouched, and no entry
	/// is created.
	/// </summary>
	public void UpdateGameplayRotation(Gameplay gameplay, Vector3 rotation)
    {
		for (int a = 0; a < registerGameplay.Count; a++)
        {
			if (registerGameplay[a]._IdKeyGameplay == gameplay._Id)
			{
				registerGameplay[a].rotation = rotation;
            }

        }
    }

	/// <summary>
	/// The fallback reads transform.eulerAngles, while registration stored rotatingPoint's angles
	/// when one was set.
	/// </summary>
	public Vector3 ReturnGameplayRotation(Gameplay gameplay)
	{
		for (int a = 0; a < registerGameplay.Count; a++)
		{
			if (registerGameplay[a]._IdKeyGameplay == gameplay._Id)
			{
				return registerGameplay[a].rotation;
			}
		}
		return gameplay.transform.eulerAngles;
	}

	/// <summary>
	/// Sets the flag on a matching target entry. Otherwise it sets it on every source entry with
	/// this _Id, across all targets.
	/// </summary>
	public void UpdateGameplayLeverPosition(Gameplay gameplay, bool isLeverUp)
    {
		for (int a = 0; a < registerGameplay.Count; a++)
        {
			if (registerGameplay[a]._IdKeyGameplay == gameplay._Id)
			{
				registerGameplay[a].isLeverUp = isLeverUp;
			}
			else
            {
				for(int b = 0; b < registerGameplay[a].arrayOfValueGameplays.Count; b++)
                {
					if (registerGameplay[a].arrayOfValueGameplays[b]._IdValueGameplay == gameplay._Id)
					{
						registerGameplay[a].arrayOfValueGameplays[b].isLeverUp = isLeverUp;
					}
				}
            }
        }
    }

	/// <summary>
	/// Returns the first match in list order; each target's own key is checked before its source
	/// entries. An unregistered object returns its own isLeverUp.
	/// </summary>
	public bool ReturnGameplayLeverPosition(Gameplay gameplay)
    {
		for (int a = 0; a < registerGameplay.Count; a++)
		{
			if (registerGameplay[a]._IdKeyGameplay == gameplay._Id)
			{
				return registerGameplay[a].isLeverUp;
			}
			else
			{
				for (int b = 0; b < registerGameplay[a].arrayOfValueGameplays.Count; b++)
				{
					if (registerGameplay[a].arrayOfValueGameplays[b]._IdValueGameplay == gameplay._Id)
					{
						return registerGameplay[a].arrayOfValueGameplays[b].isLeverUp;
					}
				}
			}
		}
		return gameplay.isLeverUp;
	}

	

	/// <summary>
	/// With isAdded true, the trigger is added only if it is not already listed. With isAdded
	/// false, it is removed whether or not it was present.
	/// </summary>
	public void UpdateGameplayTriggerToManagerList(GameplayTrigger gpTrigger, bool isAdded)
	{
		if (!GameplayTriggersList.Contains(gpTrigger) & isAdded)
		{
			GameplayTriggersList.Add(gpTrigger);
		}
		else if (!isAdded)
		{
			GameplayTriggersList.Remove(gpTrigger);
		}
	}
}
