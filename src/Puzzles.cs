/*
 * Base class for puzzle behaviours. It holds the current PuzzleState and raises the static
 * PuzzleCompleted event whenever that state is set to anything other than None or InProgress.
 * Listeners can therefore learn of completion, failure, cancellation or a forced hack without
 * holding a reference to the puzzle.
 */
using UnityEngine;
using UnityEngine.SceneManagement; 
using UnityEngine.UI; 
using System; 
using System.Collections.Generic; 

public class Puzzles : MonoBehaviour
{   
    public enum PuzzleState
    {
        None = 0,
        InProgress = 1,
        Failed = 2,
        Completed = 3,
        Cancelled = 4,
        ForceBrute = 5
    }
    
    /// <summary>
    /// FindWord casts this value to an int to index its timer array, so Easy, Medium and Hard map
    /// to entries 0, 1 and 2.
    /// </summary>
    public enum DifficultyLevel
    {
        Easy,
        Medium,
        Hard,
    }

    public delegate void OnPuzzleCompleted(PuzzleState state);
    public static event OnPuzzleCompleted PuzzleCompleted;

    private PuzzleState isPuzzleCompleted;

    public PuzzleState IsPuzzleCompleted
    {
        get
        {
            return isPuzzleCompleted;
        }

        set
        {
            isPuzzleCompleted = value;

            // Each assignment of a terminal state raises the event again, even if the state was
            // already terminal. For this reason FindWord only assigns Failed or Completed while
            // the state is still InProgress.
            if(isPuzzleCompleted != PuzzleState.InProgress && isPuzzleCompleted != PuzzleState.None)
            {
                PuzzleCompleted?.Invoke(isPuzzleCompleted);
            }
        }
    }

    public class PuzzleDetails
    {
        public bool     isCompleted;
        public float    remainingTime;
        public Type     puzzleType;
    }

    Dictionary<GameObject, PuzzleDetails> puzzleDetails = new Dictionary<GameObject, PuzzleDetails>();
    public void AddPuzzleToDict()
    {

    }

}
