/*
 * Handles one letter tile of the FindWord puzzle. A right-click, or a drop, moves the tile between
 * the shuffled letter row and the word row, or within one row. Each move updates FindWord's
 * occupancy dictionaries, where 1 marks a slot as filled and 0 as empty, and its map from each
 * tile to its current slot. Whenever a tile lands in the word row, FindWord is asked to validate
 * the word.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class QuickSetLetterPosition : MonoBehaviour, IPointerDownHandler
{
    public enum LetterMovement
    {
        LetterToWord,
        WordToLetter,
        WordToWord,
        LetterToLetter
    }

    /// <summary>
    /// Set by FindWord when it creates the tile; every method here dereferences it.
    /// </summary>
    public FindWord FindWord { get; set; }
    /// <summary>
    /// Starts false while the tile sits in a LettersAvailable slot. It flips to true once the tile
    /// has moved into a WordToComplete slot, and back again on the return move.
    /// </summary>
    public bool IsLetterInShuffledList { get; set; }

    public void OnPointerDown(PointerEventData eventData)
    {
        // GetKeyDown is true only in the frame the right button went down, so left clicks leave
        // the tile where it is.
        if (Input.GetKeyDown(KeyCode.Mouse1)) //Right mouse button
        {
            MoveLetter();
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }
    
    /// <summary>
    /// Acts only when the dropped child is this tile. Moving to another row is detected by
    /// comparing the parents of the old and new slots, which are the two row containers. For moves
    /// into the other row the new slot is passed first; for moves within a row the old slot is
    /// passed first.
    /// </summary>
    void DroppedItem(GameObject childItem, GameObject newParent)
    {
        if(childItem == this.gameObject)
        {
            GameObject currentParent = FindWord.CurrentLetterWithParent[childItem];
            bool hasSwitchedCategory = true; //From word to letter and from letter to word.

            if(currentParent.transform.parent == newParent.transform.parent)
            {
                hasSwitchedCategory = false;
            }

            if(!IsLetterInShuffledList)
            {
                if(hasSwitchedCategory)
                {
                    UpdateDictionaryForSlotLetters(LetterMovement.LetterToWord, newParent, currentParent);
                }
                else
                {
                    UpdateDictionaryForSlotLetters(LetterMovement.LetterToLetter, currentParent, newParent);
                }
            }
            else
            {
                if(hasSwitchedCategory)
                {
                    UpdateDictionaryForSlotLetters(LetterMovement.WordToLetter, newParent, currentParent);
                }
                else
                {
                    UpdateDictionaryForSlotLetters(LetterMovement.WordToWord, currentParent, newParent);
                }
            }

            // The map must follow every move, because the next drop reads the old slot from it.
            FindWord.CurrentLetterWithParent[childItem] = newParent;

            UpdateItemPosition(hasSwitchedCategory);
        }

       
    }

    /// <summary>
    /// ReturnFirstEmptySlot returns a default pair with a null key when every slot of the target
    /// row is filled, and then the tile stays put. Otherwise the tile goes to the first slot with
    /// value 0 in the dictionary's enumeration order.
    /// </summary>
    void MoveLetter()
    {
        KeyValuePair<GameObject, int> destination = new KeyValuePair<GameObject, int>();

        if (!IsLetterInShuffledList)
        {
            destination = FindWord.ReturnFirstEmptySlot(FindWord.WordToComplete);
        }
        else
        {
            destination = FindWord.ReturnFirstEmptySlot(FindWord.LettersAvailable);
        }

        if (destination.Key == null)
        {
            return;
        }

        if (!IsLetterInShuffledList)
        {
            UpdateDictionaryForSlotLetters(LetterMovement.LetterToWord, destination.Key, this.transform.parent.gameObject);
        }
        else
        {
            UpdateDictionaryForSlotLetters(LetterMovement.WordToLetter, destination.Key, this.transform.parent.gameObject);
        }

        this.gameObject.transform.SetParent(destination.Key.transform);
        this.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        FindWord.CurrentLetterWithParent[this.gameObject] = destination.Key.transform.gameObject;

        UpdateItemPosition(true);
    }

    /// <summary>
    /// Marks the slot the tile leaves with 0 and the slot it enters with 1. For LetterToWord and
    /// WordToLetter, parentA is the destination; for WordToWord and LetterToLetter, parentA is the
    /// source.
    /// </summary>
    void UpdateDictionaryForSlotLetters(LetterMovement letterMovement, GameObject parentA, GameObject parentB)
    {
        switch(letterMovement)
        {            
            case LetterMovement.LetterToWord:
                {
                    FindWord.WordToComplete[parentA] = 1;
                    FindWord.LettersAvailable[parentB] = 0;
                    break; 
                }
            case LetterMovement.WordToLetter:
                {
                    FindWord.WordToComplete[parentB] = 0;
                    FindWord.LettersAvailable[parentA] = 1;
                    break;
                }
            case LetterMovement.WordToWord:
                {
                    FindWord.WordToComplete[parentA] = 0;
                    FindWord.WordToComplete[parentB] = 1;
                    break;
                }
            case LetterMovement.LetterToLetter:
                {
                    FindWord.LettersAvailable[parentA] = 0;
                    FindWord.LettersAvailable[parentB] = 1;
                    break;
                }
        }
    }

    /// <summary>
    /// The check runs before the flip, so validation happens only when the tile has just left the
    /// letter row for the word row.
    /// </summary>
    void UpdateItemPosition(bool switchedCategory)
    {
        if(switchedCategory)
        {
            if(!IsLetterInShuffledList)
            {
                FindWord.ValidateWord();
            }

            IsLetterInShuffledList = !IsLetterInShuffledList;
        }
    }
}
