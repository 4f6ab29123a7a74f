/*
 * Queues tutorial pop-up sections and shows them one at a time, either in its own window canvas or
 * in main-menu widgets a caller passes in. A trigger call filters the requested sections, stores
 * them in tutorialSectionsToDisplay and starts CheckTutorialStatus. That coroutine shows the first
 * eligible configured section, marks it in dictOfCompletedTutorials and removes it from the queue.
 * Each click of the window or main-menu button runs MoveTutorialSequence, which shows the next
 * queued section or closes once the queue is empty. The static DisplayTutorial event tells
 * subscribers which section is hidden or shown, and closing asks SaveGameManager to save progress.
 */
using System;
using System.Linq;
using ProtoBuf;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using TMPro;


/*	* project TutorialManager  
	* details: 		Manager that trigger showing tutorial pop up window to guide the player.
	*/

public class TutorialManager : MonoBehaviour
{
	#region Variables

		//SharedSettings

			/// <summary>
			/// Tutorial fulfilled insures that we don't trigger the same tutorial multiples times and annoy the player.
			/// </summary>
			[SerializeField]
			public Dictionary<TutorialSection, bool> dictOfCompletedTutorials = new Dictionary<TutorialSection, bool>();	

			/// <summary>
			/// Key suffix for the button label while more sections remain, looked up as
			/// "Tutorials/Next" with the default value.
			/// </summary>
			[SerializeField]
			private string nextTutorial = "Next";

			/// <summary>
			/// Key suffix for the button label on the last queued section, looked up as
			/// "Tutorials/Close" with the default value.
			/// </summary>
			[SerializeField]
			private string closeTutorial = "Close";

			/// <summary>
			/// Appended to a section name to build its description key, e.g. SplitItems gives
			/// "Tutorials/SplitItemsDesc".
			/// </summary>
			public static string descSuffixTutorial = "Desc";

			/// <summary>
			/// OnEnable deactivates the object when set, and every trigger method then returns
			/// early because activeSelf is false.
			/// </summary>
			[Tooltip("Just for debug purpose")]
			[SerializeField]
			private bool skipTutorial;

			/// <summary>
			/// Used by DisplayTutorialDelay whenever it is given a negative delay, including its
			/// default of -1.
			/// </summary>
			[Tooltip("When using the custom coroutine tutorial delay event, we use that delay")]
			[SerializeField]
			private float customDelayForTutorialEvent = 0.25f;

			#region Public properties

				
				/// <summary>
				/// Cleared on enable, disable and close.
				/// </summary>
				public PlayerManager.Player CurrentTutorialPlayer{ get; set;}

				/// <summary>
				/// Set only by the first instance to be enabled while it is null; later instances
				/// leave it unchanged.
				/// </summary>
				public static TutorialManager Instance { get; set; } = null;

			#endregion

			#region Private Properties

				/// <summary>
				/// True once SetTutorialPosition has placed the window; tutorials with an anchor
				/// override wait on this flag in CheckTutorialStatus.
				/// </summary>
				private bool IsTutorialSet{ get; set;}

				private RectTransform TutorialRect{ get; set;}

				private TutorialFrame TutorialFrame{ get; set;}

				private Button TutorialButton{ get; set;}

				private TextMeshProUGUI TextMeshProUGUI{ get; set;}

				private KeyBindingsOverride MyKeyOverride{ get; set;}

				/// <summary>
				/// Section currently on screen, or None after closing; it is passed to
				/// DisplayTutorial with false before a new section replaces it.
				/// </summary>
				private TutorialSection CurrentTutorialSection{ get; set;}	

			#endregion

			[SerializeField]
			private Canvas tutorialWindowTemplate;

			[SerializeField]
			private TextMeshProUGUI titleTutorial;

			[SerializeField]
			private TextMeshProUGUI descTutorial;

			/// <summary>
			/// When true, SetText writes to the main-menu widgets and enables mainMenuCanvas
			/// instead of the tutorial window.
			/// </summary>
			private bool isNGPlusTutorial = false;

			private Canvas mainMenuCanvas;

			private TextMeshProUGUI titleMainMenu;

			private TextMeshProUGUI descriptionMainMenu;

			private TextMeshProUGUI textButtonMainMenu;

			private Button buttonMainMenu;

			/// <summary>
			/// Child points of the window; SetTutorialPosition moves the window so the point
			/// matching the arrow direction lands on the target anchor.
			/// </summary>
			[SerializeField]
			private RectTransform tutorialWindowAnchorCenter;

			[SerializeField]
			private RectTransform tutorialWindowAnchorLeft;

			[SerializeField]
			private RectTransform tutorialWindowAnchorRight;

			/// <summary>
			/// Configured tutorials; a requested section with no entry here is never displayed.
			/// </summary>
			[SerializeField]
			private List<Tutorials> myCurrentTutorials = new List<Tutorials>();

			/// <summary>
			/// Queue of sections still to show, consumed from the front by CheckTutorialStatus.
			/// </summary>
			private List<TutorialSection> tutorialSectionsToDisplay = new List<TutorialSection>();

			/// <summary>
			/// Set by DisplayTutorialAsEvent so button clicks continue with
			/// CheckTutorialStatus(false), which shows sections even if already completed.
			/// </summary>
			private bool isTutorialAsEvent = false;


	#endregion

	#region Events

		/*	Summary
		 *	Delegate for triggering the display tutorial for each script that want to link tutorial movements
		 */ 
		public delegate void OnTutorialDisplay(TutorialSection tutorialSection, bool isEnabled);

		/*	Summary
		 *	Notify all linked scripts that the display of the tutorial window is now on or off
		 */ 
		public static event OnTutorialDisplay DisplayTutorial;

		/*	Summary
		 *	Setup tutorial variables
		 */ 
		private void OnEnable()
		{
			// The rest of OnEnable still runs after deactivation, so the cached references are
			// filled either way.
			if (skipTutorial)
			{
				gameObject.SetActive(false);
			}

			if (Instance == null)
			{
				Instance = this;
			}

			// The null checks keep cached components across repeated enables; includeInactive lets
			// them be found while the template is hidden.
			if (TutorialRect == null)
			{
				TutorialRect = tutorialWindowTemplate.GetComponent<RectTransform>();
			}
			
			if (TutorialFrame == null)
			{
				TutorialFrame = tutorialWindowTemplate.GetComponentInChildren<TutorialFrame>(true);
			}

			if (TutorialButton == null)
			{
				TutorialButton = tutorialWindowTemplate.GetComponentInChildren<Button>(true);
			}

			if (TutorialButton != null)
			{
				TextMeshProUGUI = TutorialButton.GetComponentInChildren<TextMeshProUGUI>(true);

				// Added on every enable; OnDisable removes all listeners, so clicks do not trigger
				// MoveTutorialSequence more than once.
				TutorialButton.onClick.AddListener(() => 
					{
						MoveTutorialSequence();
					}
				);
			}

			if (MyKeyOverride == null)
			{
				MyKeyOverride = tutorialWindowTemplate.gameObject.GetComponentInChildren<KeyBindingsOverride>(true);
			}

			IsTutorialSet = false;
			CurrentTutorialPlayer = null;
		}

		/*	Summary
		 *	Remove all listener when disabling the tutorial gameobject
		 */ 
		private void OnDisable()
		{
			if (TutorialButton != null)
			{
				TutorialButton.onClick.RemoveAllListeners();
			}

			IsTutorialSet = false;
			CurrentTutorialPlayer = null;
		}

		/// <summary>
		/// Marks every configured section as completed; the ContainsKey check prevents Add from
		/// throwing on a key that is already present.
		/// </summary>
		public void UnlockAllTutorials()
		{
			for (int i = 0; i < myCurrentTutorials.Count; i++)
			{
				// Only the presence of a key is checked anywhere in this class; every entry added
				// here is true.
				if (!dictOfCompletedTutorials.ContainsKey(myCurrentTutorials[i].tutorialSection) )
				{
					dictOfCompletedTutorials.Add(myCurrentTutorials[i].tutorialSection, true);
				}
			}

			Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Informative, "All tutorials have been unlocked!");
		}

		/*	Summary
		 *	Button for triggering the next tutorial or close it
		 */ 
		private void MoveTutorialSequence()
		{
			// An empty queue means the last section was just shown, so the click closes the
			// window.
			if (tutorialSectionsToDisplay.Count < 1)
			{
				CloseTutorial();
				return;				
			}

			if (isTutorialAsEvent)
			{
				StartCoroutine(CheckTutorialStatus(false));
				return;
			}

			UpdateTutorialSectionBeforeDisplay(false);
		}


		/*	Summary
		 *	Display tutorial based on the item quanity and its type
		 */ 
		public void TriggerLootGrabTutorial(ResourcesItem resource)
		{
			// Checks run in order: empty scroll, key item, stack size, then durability by item
			// class. A stack of 5 arrows gives SplitItems and never the projectile durability
			// tutorial.
			if (resource == null)
			{
				return;
			}

			if (resource.IsScrollEmpty())
			{
				TriggerTutorialEvent(scrollSpellsTutorial);
				return;			
			}

			if (resource.IsKey())
			{
				TriggerTutorialEvent(keyItemTutorial);
				return;				
			}

			if (resource.currentStackable > 1)
			{
				TriggerTutorialEvent(new List<TutorialSection>() {TutorialSection.SplitItems});
			}
			else
			{
				// Single items go through the durability route with both flags false, so the
				// item's class picks the list.
				SetTutorialForDurability(resource.itemName, false, false);
			}
		}

		/*	Summary
		 *	Display tutorial based on the item current durability state
		 */ 
		public void TriggerDurabilityTutorial(bool isBroken, bool isDamaged)
		{
			// Passes no item name; the item class is looked up only when neither flag is set.
			SetTutorialForDurability(null, isBroken, isDamaged);
		}

		/*	Summary
		 *	Set the durability tutorial
		 */ 
		private void SetTutorialForDurability(string resourceName, bool isBroken, bool isDamaged)
		{
			// Damaged is checked before broken, so a call with both flags true shows only
			// damagedItemTutorial.
			if (isDamaged)
			{
				TriggerTutorialEvent(damagedItemTutorial);
				return;		
			}

			if (isBroken)
			{
				TriggerTutorialEvent(brokenItemTutorial);
				return;
			}
			
			ResourcesItem item = ResourceManager.Instance.ReturnItemInstance(resourceName);
			// Armor, shields and non-throwing weapons get the general durability list; throwables
			// and projectiles get the projectile list; any other item gets no tutorial.
			if (ResourceManager.Instance.ReturnIfClassIsArmorOrShield(item) || ResourceManager.Instance.ReturnIsWeaponExceptThrow(item))
			{
				TriggerTutorialEvent(itemDurabilityTutorial);
			}
			else if (ResourceManager.Instance.ReturnIsThrowable(item) || ResourceManager.Instance.ReturnIsProjectile(item))
			{
				TriggerTutorialEvent(projectileDurabilityTutorial);
			}
		}

		//Coroutine
		public IEnumerator DisplayTutorialDelay(List<TutorialSection> listOftutorials, float delay = -1)
		{
			if (delay < 0)
			{
				delay = customDelayForTutorialEvent;
			}

			yield return new WaitForSeconds(delay);

			TriggerTutorialEvent(listOftutorials);
		}
		
		//Core base function for callling a tutorial
		public void TriggerTutorialEvent(List<TutorialSection> tutorialsToDisplay)
		{ 
			// activeSelf reads only this object's own flag, not whether its parents are active.
			if (!gameObject.activeSelf)
			{
				return;
			}

			AddTutorialSilentlyIfAlreadyKnown(tutorialsToDisplay); 
		}

		/*	Summary
		 *	Start main menu tutorial
		 */ 
		public void TriggerTutorialEvent(List<TutorialSection> tutorialsToDisplay, Canvas mainMenuCanvas, TextMeshProUGUI titleMainMenu, TextMeshProUGUI descriptionMainMenu, TextMeshProUGUI textButtonMainMenu, Button buttonMainMenu)
		{ 
			if (!gameObject.activeSelf)
			{
				return;
			}

			// Switches SetText to the main-menu widgets for this whole sequence; CloseTutorial and
			// the end of CheckTutorialStatus reset it.
			isNGPlusTutorial = true;

			this.mainMenuCanvas = mainMenuCanvas;
			this.titleMainMenu = titleMainMenu;
			this.descriptionMainMenu = descriptionMainMenu;
			this.buttonMainMenu = buttonMainMenu;
			this.textButtonMainMenu = textButtonMainMenu;
		
			// The main-menu button drives the sequence the same way the window button does; its
			// listeners are removed when the sequence closes or runs out.
			this.buttonMainMenu.onClick.AddListener(() => 
				{
					MoveTutorialSequence();
				}
			);

			AddTutorialSilentlyIfAlreadyKnown(tutorialsToDisplay); 
		}

		/// <summary>
		/// The WorldMap section is dropped and recorded as completed once the map has been opened,
		/// so the player is not taught a screen they already found.
		/// </summary>
		private void AddTutorialSilentlyIfAlreadyKnown(List<TutorialSection> tutorialsToDisplay)
		{
			List<TutorialSection> listToRemove = new List<TutorialSection>();
			for (int i = 0; i < tutorialsToDisplay.Count; i++)
			{
				if (tutorialsToDisplay[i] == TutorialSection.WorldMap && WorldMapDisplay.instance && WorldMapDisplay.instance.IsMapOpenedOnce)
				{
					dictOfCompletedTutorials.TryAdd(tutorialsToDisplay[i], true);
					listToRemove.Add(tutorialsToDisplay[i]);
				}
			}

			// Except also removes duplicate sections, so a list of [Bank, Bank] queues Bank once.
			tutorialSectionsToDisplay = tutorialsToDisplay.Except(listToRemove).ToList();
			isTutorialAsEvent = false;

			UpdateTutorialSectionBeforeDisplay(true);
		}

		/* Summary
		*	Trigger tutorial display as a triggered event
		*
		*/
		public void DisplayTutorialAsEvent(List<TutorialSection> tutorialsToDisplay)
		{
			if (!gameObject.activeSelf)
			{
				return;
			}

			// Copies the list without filtering completed sections, because
			// CheckTutorialStatus(false) shows them regardless of dictOfCompletedTutorials.
			tutorialSectionsToDisplay = tutorialsToDisplay.ToList();
			isTutorialAsEvent = true;

			PlayTutorialAudio(true);

			StartCoroutine(CheckTutorialStatus(false));	
		}

		/* Summary
		*	UnityEvent - Close the tutorial if the player skip through it
		*
		*/
		public void CloseTutorialEvent()
		{
			if (!gameObject.activeSelf)
			{
				return;
			}

			CloseTutorial();
		}

		/* Summary
		*	Close the tutorial menu
		*
		*/
		private void CloseTutorial()
		{
			// Subscribers learn which section is closing before it is reset to None.
			DisplayTutorial?.Invoke(CurrentTutorialSection, false);
			
			CurrentTutorialSection = TutorialSection.None;
			CurrentTutorialPlayer = null;

			// Disables only the Canvas component, so the window object and its cached references
			// stay alive for the next tutorial.
			tutorialWindowTemplate.enabled = false;
			IsTutorialSet = false;

			isNGPlusTutorial = false;
			isTutorialAsEvent = false;

			if (buttonMainMenu)
			{
				buttonMainMenu.onClick.RemoveAllListeners();
			}

			if (SaveGameManager.Instance)
			{
				SaveGameManager.Instance.SaveTutorialProgress();
			}
		}

		/// <summary>
		/// Completed sections are removed before the audio check, so the pop-up sound plays only
		/// when something will be shown.
		/// </summary>
		private void UpdateTutorialSectionBeforeDisplay(bool isStartingTutorial)
		{
			UpdateTutorialSectionsToDisplay();

			PlayTutorialAudio(isStartingTutorial);

			StartCoroutine(CheckTutorialStatus());

		}

		private void PlayTutorialAudio(bool isStartingTutorial)
		{
			// The sound plays only at the start of a sequence; later steps pass false.
			if (tutorialSectionsToDisplay.Count > 0 & isStartingTutorial && UIAudioManager.Instance)
			{
				UIAudioManager.Instance.PlayClip(UIAudioManager.Instance.tutorialPopup); 
			}
		}

		/*	Summary
		 *	Check to see which tutorial is currently display
		 */ 
		private IEnumerator CheckTutorialStatus(bool saveTutorial = true)
		{
			for (int i = 0; i < tutorialSectionsToDisplay.Count; i++)
			{
				for (int j = 0; j < myCurrentTutorials.Count; j++)
				{
					if (tutorialSectionsToDisplay[i] == myCurrentTutorials[j].tutorialSection)
					{
						//If tutorial was not completed yet or not saved (aka just checking, but not displaying)
						if (!dictOfCompletedTutorials.ContainsKey(myCurrentTutorials[j].tutorialSection) || !saveTutorial)
						{
							// Hides the previous section for subscribers before the new one is
							// recorded and announced.
							DisplayTutorial?.Invoke(CurrentTutorialSection, false);

							dictOfCompletedTutorials.TryAdd(myCurrentTutorials[j].tutorialSection, true);
							CurrentTutorialSection = myCurrentTutorials[j].tutorialSection;

							DisplayTutorial?.Invoke(CurrentTutorialSection, true);
							// Override tutorials are positioned by another caller through
							// SetTutorialPosition, so this only waits each frame until
							// IsTutorialSet turns true.
							if (myCurrentTutorials[j].hasUIRefAnchorOverride)
							{
								while (!IsTutorialSet)
								{
									yield return new WaitForEndOfFrame();
								}
							}
							else
							{
								yield return StartCoroutine(SetTutorialPosition(myCurrentTutorials[j]));
							}

							// The label becomes Close when this is the last queued item. With 3
							// queued, i = 0 gives Next, Next, then Close on the third run, and the
							// next click finds the queue empty and closes.
							SetText(myCurrentTutorials[j], (i + 1) >= tutorialSectionsToDisplay.Count);

							if (tutorialSectionsToDisplay.Count > 0)
							{
								// Removal comes after SetText, so the last-item test above sees
								// the count before this section leaves the queue.
								tutorialSectionsToDisplay.Remove(tutorialSectionsToDisplay[i]);
							}
							else
							{
								Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.HighWarning, "TUTORIAL - The tutorialSectionsToDisplay count is == 0. We can't remove it from the list: " +myCurrentTutorials[j].tutorialSection);
							}

							yield break;
						}
					}
				}
			}

			// Reached when no queued section matched a configured entry, which ends main-menu mode
			// and detaches its button.
			isNGPlusTutorial = false;

			if (buttonMainMenu)
			{
				// GetComponentInChildren checks the object itself first, so this finds the Button
				// on buttonMainMenu's own object.
				buttonMainMenu.GetComponentInChildren<Button>(true).onClick.RemoveAllListeners();
			}

			yield return null;
		}

		/*	Summary
		 *	Update the next tutorial section to display if the current one is already completed
		 */ 
		private void UpdateTutorialSectionsToDisplay()
		{
			// Removal goes through a second list because removing from tutorialSectionsToDisplay
			// while indexing it would skip items.
			List<TutorialSection> listToRemove = new List<TutorialSection>();
			for (int i = 0; i < tutorialSectionsToDisplay.Count; i++)
			{
				if (dictOfCompletedTutorials.ContainsKey(tutorialSectionsToDisplay[i]))
				{
					listToRemove.Add(tutorialSectionsToDisplay[i]);
				}
			}

			foreach (var remove in listToRemove)
			{
				tutorialSectionsToDisplay.Remove(remove);
			}
		}

		/*	Summary
		 *	Return if the current tutorial section is already displayed in the past
		 */ 
		public bool IsTutorialAlreadyCompleted(List<TutorialSection> tutorialsToDisplay)
		{
			for (int i = 0; i < tutorialsToDisplay.Count; i++)
			{
				for (int j = 0; j < myCurrentTutorials.Count; j++)
				{
					if (tutorialsToDisplay[i] == myCurrentTutorials[j].tutorialSection && !dictOfCompletedTutorials.ContainsKey(myCurrentTutorials[j].tutorialSection))
					{
						return false;
					}
				}
			}

			return true;
		}

		/*	Summary
		 *	Return the tutorial struct that correspond to the tutorial sections
		 */ 
		public Tutorials GetTutorial(TutorialSection tutorialSection)
		{
			// Returns the first entry for the section, or null if none is configured.
			for (int i = 0; i < myCurrentTutorials.Count; i++)
			{
				if (tutorialSection == myCurrentTutorials[i].tutorialSection)
				{
					return myCurrentTutorials[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Public so another caller can supply a runtime anchor for override tutorials. It clears
		/// IsTutorialSet first and sets it again once positioning ends, even when no anchor was
		/// found.
		/// </summary>
		public IEnumerator SetTutorialPosition(Tutorials tutorial, RectTransform UIRefAnchorForTutorial = null)
		{
			IsTutorialSet = false;

			// The loop does not change the parameter, so an override tutorial continues only when
			// the caller passed an anchor.
			while (tutorial.hasUIRefAnchorOverride && UIRefAnchorForTutorial == null)
			{
				yield return new WaitForEndOfFrame();
			}

			//Fix a bug where the initial anchor wasn't set right and the window was moving the first time.
			yield return new WaitForEndOfFrame();

			// With no override anchor, the anchor assigned to the tutorial entry is used.
			if (UIRefAnchorForTutorial == null)
			{
				UIRefAnchorForTutorial = tutorial.UIRefAnchorForTutorial;
			}
			
			// This checks the resolved anchor, either the override or the inspector one.
			if (UIRefAnchorForTutorial != null)
			{
				if (tutorial.arrowDisplay == TutorialFrame.ArrowDisplay.None)
				{
					// Moves the window by the offset between its chosen point and the target. With
					// the window at (100,100), the left point at (60,100) and the target at
					// (300,200), the window goes to (340,200), which puts the left point at
					// (300,200).
					TutorialRect.position = UIRefAnchorForTutorial.position - (tutorialWindowAnchorCenter.position - TutorialRect.position);
				}
				else if (tutorial.arrowDisplay == TutorialFrame.ArrowDisplay.Left)
				{
					TutorialRect.position = UIRefAnchorForTutorial.position - (tutorialWindowAnchorLeft.position - TutorialRect.position);
				}
				else if (tutorial.arrowDisplay == TutorialFrame.ArrowDisplay.Right)
				{
					TutorialRect.position = UIRefAnchorForTutorial.position - (tutorialWindowAnchorRight.position - TutorialRect.position);
				}
				else if (tutorial.arrowDisplay == TutorialFrame.ArrowDisplay.Up)
				{
					// Up uses the same center point as None.
					TutorialRect.position = UIRefAnchorForTutorial.position - (tutorialWindowAnchorCenter.position - TutorialRect.position);
				}
			}
			else
			{
				Utils.DebugCustomDisplay(true, this.gameObject, Utils.DebugCode.HighWarning, "No Rect Transform position found for the tutorial index: " + tutorial.tutorialSection);
			}

			IsTutorialSet = true;

			yield return null;
		}

		/// <summary>
		/// Keys are "Tutorials/" plus the enum member name, so renaming a TutorialSection member
		/// needs a matching localization term.
		/// </summary>
		private void SetText(Tutorials tutorial, bool isClose)
		{
			if (!isNGPlusTutorial)
			{
				titleTutorial.text = LocalizationManager.GetTranslation("Tutorials/" + tutorial.tutorialSection);
				descTutorial.text = LocalizationManager.GetTranslation("Tutorials/" + tutorial.tutorialSection + descSuffixTutorial);
				// Translates first, then passes the text to
				// ParamLocalizationManager.SetColorEffectForTutorial.
				descTutorial.text = ParamLocalizationManager.SetColorEffectForTutorial(descTutorial.text);
			}
			else
			{
				titleMainMenu.text = LocalizationManager.GetTranslation("Tutorials/" + tutorial.tutorialSection);
				descriptionMainMenu.text = LocalizationManager.GetTranslation("Tutorials/" + tutorial.tutorialSection + descSuffixTutorial);
				descriptionMainMenu.text = ParamLocalizationManager.SetColorEffectForTutorial(descriptionMainMenu.text);
			}

			if (isNGPlusTutorial)
			{
				textButtonMainMenu.text = isClose ? LocalizationManager.GetTranslation("Tutorials/" + closeTutorial) : LocalizationManager.GetTranslation("Tutorials/" + nextTutorial);
			}
			else
			{
				TextMeshProUGUI.text = isClose ? LocalizationManager.GetTranslation("Tutorials/" + closeTutorial) : LocalizationManager.GetTranslation("Tutorials/" + nextTutorial);
			}

			if (!isNGPlusTutorial)
			{
				// Only the in-game window has an arrow frame and key-binding prompts to refresh.
				TutorialFrame.UpdateFrame(tutorial.arrowDisplay);

				if (MyKeyOverride.forceOverrideUpdate)
				{
					MyKeyOverride.ForceKeyBinding();
				}
			}
		

			if (!isNGPlusTutorial)
			{
				// The canvas is enabled after the text is set, so the window does not appear with
				// the previous section's text.
				tutorialWindowTemplate.enabled = true;
			}
			else
			{
				if (mainMenuCanvas)
				{
					mainMenuCanvas.enabled = true;
				}
			}
		}

	#endregion

	#region Tutorial Variables


		//Tutorial List of vars defined by serialize class
		[Serializable]
		public class Tutorials
		{
			[Tooltip("Used to have the name displayed in the list - not used in the code")]
			public string name;

			[Tooltip("The tutorial section we want to display at this position")]
			public TutorialSection tutorialSection = TutorialSection.None;

			[Tooltip("This is where the tutorial box will anchor to")]
			public RectTransform UIRefAnchorForTutorial;

			[Tooltip("If True, we override the UIRefAnchorForTutorial from the tutorial manager with a custom one from another script.In this case, we need for the script event to trigger the window.")]
			public bool hasUIRefAnchorOverride;

			/// <summary>
			/// Picks which window point is aligned to the anchor and which arrow the frame shows.
			/// </summary>
			public TutorialFrame.ArrowDisplay arrowDisplay = TutorialFrame.ArrowDisplay.None;
		}

		//Section for tutorial window being displayed when the event is trigger.
		[ProtoContract (EnumPassthru = true)]
		public enum TutorialSection
		{
			[ProtoEnum]
			None,
			[ProtoEnum]
			Customization,
			[ProtoEnum]
			Name,
			[ProtoEnum]
			Attributes,
			[ProtoEnum]
			Traits,
			[ProtoEnum]
			Skills,
			[ProtoEnum]
			Spells,
			[ProtoEnum]
			CraftingRecipeList,
			[ProtoEnum]
			CraftingResult,
			[ProtoEnum]
			CraftingInventory,
			[ProtoEnum]
			PlayerVitals,
			[ProtoEnum]
			PlayerAttacks,
			[ProtoEnum]
			PlayerMvt,
			[ProtoEnum]
			MapAddNotes,
			[ProtoEnum]
			MapRemoveNotes,
			[ProtoEnum]
			MapZoomPan,
			[ProtoEnum]
			PlayerMenus,
			[ProtoEnum]
			Bank,
			[ProtoEnum]
			WorldMap,
			[ProtoEnum]
			PlayerCategoryMenus,
			[ProtoEnum]
			NPCCharacters,
			[ProtoEnum]
			BindingStones,
			[ProtoEnum]
			Journal,
			[ProtoEnum]
			QuestLog,
			[ProtoEnum]
			ThrowableDurability,
			[ProtoEnum]
			ItemDurability,
			[ProtoEnum]
			CraftingFilters,
			[ProtoEnum]
			CraftingTiers,
			[ProtoEnum]
			FirstBrokenItem,
			[ProtoEnum]
			FirstDamagedItem,
			[ProtoEnum]
			AccessingRunes,
			[ProtoEnum]
			UsingRunes,
			[ProtoEnum]
			LaunchSpell,
			[ProtoEnum]
			MemorizeSpellButton,
			[ProtoEnum]
			MemorizeSpellPanel,
			[ProtoEnum]
			QuickArrowButton,
			[ProtoEnum]
			QuickArrowPanel,
			[ProtoEnum]
			NewRecipeStationLearnt,
			[ProtoEnum]
			CraftingStation,
			[ProtoEnum]
			CampFirePlacement,	
			[ProtoEnum]
			CampFireRest,
			[ProtoEnum]
			HideoutFoundNew,	
			[ProtoEnum]
			HideoutNetworkLink,
			[ProtoEnum]
			HideoutNetworkLinkRebuild,
			[ProtoEnum]
			HideoutLevelIncrease,
			[ProtoEnum]
			PlayerDeath,
			[ProtoEnum]
			ResurrectionChamber,
			[ProtoEnum]
			HarvestingResources,
			[ProtoEnum]
			CraftingInventorySalvage,
			[ProtoEnum]
			CraftingEnchanterInventory,	
			[ProtoEnum]
			CraftingEnchanterRequirements,
			[ProtoEnum]
			CraftingEnchanterRunes,
			[ProtoEnum]
			NPCCharactersDrop,
			[ProtoEnum]
			QuestInProgress,
			[ProtoEnum]
			QuestTracker,
			[ProtoEnum]
			ScrollSpell,
			[ProtoEnum]
			ScrollSpellUsage,
			[ProtoEnum]
			QuestItem,
			[ProtoEnum]
			CharacterMovePosition,
			[ProtoEnum]
			QuickSaveLoad,
			[ProtoEnum]
			ManualLoadSave,
			[ProtoEnum]
			NPCQuestBubbleChatIcon,
			[ProtoEnum]
			KeyItem,
			[ProtoEnum]
			CraftingStationVillagerTasks,
			[ProtoEnum]
			NewGamePlus,
			[ProtoEnum]
			SplitItems,
		}

		#region List of tutorials for scripts

				#region Inventory Durability

				/// <summary>
				/// Used when a throwable or projectile item is grabbed as a single item.
				/// </summary>
				[Tooltip("List of tutorials for understanding how the throw works")]
				[SerializeField]
				public List<TutorialSection> projectileDurabilityTutorial = new List<TutorialSection>();

				[Tooltip("List of tutorials for understanding how the durability works")]
				[SerializeField]
				public List<TutorialSection> itemDurabilityTutorial = new List<TutorialSection>();

				/// <summary>
				/// Used when SetTutorialForDurability gets isBroken without isDamaged.
				/// </summary>
				[Tooltip("List of tutorials for when an item breaks.")]
				[SerializeField]
				public List<TutorialSection> brokenItemTutorial = new List<TutorialSection>();

				#endregion

				#region Loot
					[Tooltip("List of tutorials for when the player finds a 1st important item to progress in the game.")]
					[SerializeField]
					public List<TutorialSection> keyItemTutorial = new List<TutorialSection>();

					/// <summary>
					/// Used when SetTutorialForDurability gets isDamaged, which takes priority over
					/// broken.
					/// </summary>
					[Tooltip("List of tutorials for when an item breaks.")]
					[SerializeField]
					public List<TutorialSection> damagedItemTutorial = new List<TutorialSection>();

					[Tooltip("List of tutorials for when discovering a new empty scroll.")]
					[SerializeField]
					public List<TutorialSection> scrollSpellsTutorial = new List<TutorialSection>();

				#endregion

			#endregion

		#region Contextual UI

		public List<UITutorialOverlay> myUITutorialOverlay = new List<UITutorialOverlay>();

		/// <summary>
		/// Calls ResetOverlayOnload on every registered overlay, in list order.
		/// </summary>
		public void ResetUITutorialOverlayOnLoad()
		{
			for (int i = 0; i < myUITutorialOverlay.Count; i++)
			{
				myUITutorialOverlay[i].ResetOverlayOnload();
			}
		}

		#endregion
	#endregion
}
