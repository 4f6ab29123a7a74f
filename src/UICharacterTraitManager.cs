using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the trait rows of the creation screen. Afflictions carry negative traitCntModifier values
/// and bonuses positive ones; a balanced set totals zero.
/// </summary>
public class UICharacterTraitManager : MonoBehaviour
{
    [SerializeField] private string defaultTraitDesc = "PickTrait_Desc";
    [SerializeField, Tooltip("Prefab that includes the trait layout")] private GameObject traitTemplate;
    [SerializeField] private Transform insertTraitAboveTr;
    [SerializeField] private TextMeshProUGUI counterTrait;
    [SerializeField] private Button addTraitButton;
    [SerializeField] private Button randomTraitButton;

    [SerializeField] private int minPointToSpend = 3;
    
    /// <summary>
    /// Range is a float attribute on an int field, so the inspector slider still stores whole
    /// numbers.
    /// </summary>
    [SerializeField, Range(0f, 5f)] private int maxNbOfAfflictionTraits = 3;

    //Keep ref to current instantiated trait
    private GameObject newCreatedTrait;

    //Dict of instantiated traits
    Dictionary<GameObject, Traits> addedTraits = new Dictionary<GameObject, Traits>();

    //Affliction traits
    List<Traits> afflictionTraits = new List<Traits>();
    //Bonus traits
    List<Traits> bonusTraits = new List<Traits>();

    //Max points gain from afflictions
    private int maxPointsAffliction = 0;

    //Singleton
    public static UICharacterTraitManager Instance { get; set; }

    public List<Traits> CharacterTraits { get; set; } = new List<Traits>();
    public int NbOfTraitPointAvailable { get; set; }

    private void OnEnable()
    {
        // The first enabled instance keeps the singleton; later ones still run their own setup.
        if(Instance == null)
        {
            Instance = this;
        }

        addTraitButton.onClick.AddListener(() => AddTrait(false));
        randomTraitButton.onClick.AddListener(() => RandomizeTraits());

        //First call the set before randomizing traits
        SetRandomizedTraits();
    }

    private void OnDisable()
    {
        addTraitButton.onClick.RemoveAllListeners();
        randomTraitButton.onClick.RemoveAllListeners();
    }

    private void RandomizeTraits()
    {
        //Ensure that randomize is correct (spent points = + points)
        int bonusTraitPointsSpent;
        int afflictionPointsSpent;

        do
        {
            //Randomize negative traits
            NbOfTraitPointAvailable = 0;
            // maxPointsAffliction is the sum of all negative affliction modifiers, so its negation
            // is the total available. The upper bound is exclusive: with afflictions -2, -3 and -4
            // the total is 9 and the roll is 3 to 8.
            int randAfflictionPoints = Random.Range(minPointToSpend, -maxPointsAffliction);
            int bonusPoints = randAfflictionPoints;
            bonusTraitPointsSpent = 0;
            afflictionPointsSpent = 0;

            //Max nb of negative afflictions
            int nbAfflictions = maxNbOfAfflictionTraits;

            //Reset list
            CharacterTraits.Clear();
            // Traits are drawn from copies and removed once picked, so a roll never repeats a
            // trait.
            List<Traits> traitsPicked = new List<Traits>();

            //Clone copy to ensure ref doesnt match
            List<Traits> affDictCopy = afflictionTraits.ToList<Traits>();

            //Delete on randomize
            DeleteOldTraits(addedTraits);

            //First fill affliction traits
            while (nbAfflictions > 0 && randAfflictionPoints > 0)
            {
                //Only get trait if the added points are under the max
                var traitFilter = affDictCopy.Where(x => -x.traitCntModifier <= randAfflictionPoints).ToList();

                // Stops when no remaining affliction fits the points left, even if the count limit
                // is not reached.
                if (traitFilter.Count < 1) { break; }

                //Increment, but have a random affliction first
                Traits pickedTrait = traitFilter[Random.Range(0, traitFilter.Count)];

                //Save trait and update added points
                traitsPicked.Add(pickedTrait);
                AddTrait(true, pickedTrait);
                // Modifiers are negative here: with 5 points left, a -3 affliction leaves 2 and
                // adds 3 to afflictionPointsSpent.
                randAfflictionPoints += pickedTrait.traitCntModifier;
                afflictionPointsSpent -= pickedTrait.traitCntModifier;

                //Remove to not get it twice
                affDictCopy.Remove(pickedTrait);

                nbAfflictions--;
            }

            //Adjust remaining points for this account (when randAff == minus this means that the randAfflictionPoints went lower than that value)
            //Add negative to remaining add
            bonusPoints -= randAfflictionPoints;

            //Then fill the rest with bonus
            List<Traits> bonDictCopy = bonusTraits.ToList<Traits>();

            // Only bonuses that fit the remaining points are drawn; the outer loop retries until
            // bonus spend equals affliction spend.
            while (bonusPoints > 0)
            {
                //Only get trait if the added points are under the max
                var traitFilter = bonDictCopy.Where(x => x.traitCntModifier <= bonusPoints).ToList();

                //If there is none available for the remaining points, get out of loop
                if (traitFilter.Count < 1) { break; }

                //Increment, but have a random bonus first
                Traits pickedTrait = traitFilter[Random.Range(0, traitFilter.Count)];

                //Save trait and update added points
                traitsPicked.Add(pickedTrait);
                AddTrait(true, pickedTrait);
                bonusPoints -= pickedTrait.traitCntModifier;
                bonusTraitPointsSpent += pickedTrait.traitCntModifier;

                //Remove to not get it twice
                bonDictCopy.Remove(pickedTrait);
            }

        } while (bonusTraitPointsSpent != afflictionPointsSpent);

        //Added by default
        UpdateTraits(addedTraits);
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, but the dictionary is cleared at once, so new
    /// rows can be added in the same frame.
    /// </summary>
    private void DeleteOldTraits(Dictionary<GameObject, Traits> addedTraits)
    {
        foreach (KeyValuePair<GameObject, Traits> pair in addedTraits)
        {
            Destroy(pair.Key);
        }

        addedTraits.Clear();
    }

    private void UpdateTraits(Dictionary<GameObject, Traits> addedTraits)
    {
        foreach (KeyValuePair<GameObject, Traits> pair in addedTraits)
        {
            var traitScript = pair.Key.GetComponent<UICharacterTraitSelection>();
            if(traitScript != null)
            {
                traitScript.SelectedTrait = pair.Value;
            }
        }
    }

    /// <summary>
    /// Rebuilt on every enable; the sums start at zero so re-enabling does not double the
    /// affliction total.
    /// </summary>
    private void SetRandomizedTraits()
    {
        afflictionTraits.Clear();
        bonusTraits.Clear();
        maxPointsAffliction = 0;

        foreach (KeyValuePair<string, Traits> pair in TraitsManager.instance.DictOfTraitsRef)
        {
            var traitInfo = pair.Value;
            if (traitInfo.isAffliction)
            {
                afflictionTraits.Add(traitInfo);
                maxPointsAffliction += traitInfo.traitCntModifier;
            }
            else
            {
                bonusTraits.Add(traitInfo);
            }
        }
    }

    private void AddTrait(bool isRandom, Traits trait = null)
    {
        //Used to position next one
        int traitTrSIndex = insertTraitAboveTr.GetSiblingIndex();
        // The new row takes the marker's old sibling index, which pushes the marker down, so rows
        // stack above it in creation order.
        newCreatedTrait = Instantiate(traitTemplate, insertTraitAboveTr.parent);
        var traitScript = newCreatedTrait.GetComponent<UICharacterTraitSelection>();
        if (isRandom) { traitScript.IsRandomGenerated = true; }
        newCreatedTrait.name = defaultTraitDesc;
        newCreatedTrait.transform.SetSiblingIndex(traitTrSIndex);
        // A null trait stores the row's current SelectedTrait, which is still null for a new row.
        addedTraits.Add(newCreatedTrait, trait == null ? traitScript.SelectedTrait : trait);
    }

    public void DeleteEmptyTrait()
    {
        // Only the most recent row is tracked; it is removed only while it still has the
        // placeholder name, i.e. no trait was picked.
        if (newCreatedTrait == null) { return; }

        if(newCreatedTrait.name == defaultTraitDesc)
        {
            Destroy(newCreatedTrait);
        }
    }

    public void UpdateSelectedTraits(bool isAdded, Traits trait, Traits oldTrait)
    {
        if (trait == null) { return; }

        if (isAdded)
        {
            // A replacement adds the new modifier and takes off the old one. Going from +2 to -1
            // changes the balance by -3.
            NbOfTraitPointAvailable += trait.traitCntModifier;
            if(oldTrait != null)
            {
                NbOfTraitPointAvailable -= oldTrait.traitCntModifier;
                if (CharacterTraits.Contains(oldTrait)) { CharacterTraits.Remove(oldTrait); }
            }
            if (!CharacterTraits.Contains(trait)) { CharacterTraits.Add(trait); }
        }  
        else
        {
            NbOfTraitPointAvailable -= trait.traitCntModifier;
            if (CharacterTraits.Contains(trait)) { CharacterTraits.Remove(trait); }
        }

        // A balance of zero, the target, shows as "--" rather than 0.
        if(NbOfTraitPointAvailable == 0)
        {
            counterTrait.text = "--";
        }
        else
        {
            counterTrait.text = NbOfTraitPointAvailable.ToString();
        }
    }

    public void UpdateDebugTraits(string[] traits)
    {
        CharacterTraits.Clear();
        //Delete on randomize
        DeleteOldTraits(addedTraits);

        // Existing rows are removed before the empty check, so an empty array clears all debug
        // traits.
        if (traits.IsEmpty()) { return; }

        for (int i = 0; i < traits.Length; i++)
        {
            var trait = TraitsManager.instance.ReturnTraitFromName(traits[i]);
            AddTrait(true, trait);
        }

        //Added by default
        UpdateTraits(addedTraits);
    }
}
