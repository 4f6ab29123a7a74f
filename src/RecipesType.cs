/// <summary>
/// The recipes that a loot entry can name (LootableItems.recipeType). None, the default, spawns no
/// recipe; ReturnLootableItemIndex answers 0 for any name the enum does not hold.
/// </summary>
public enum RecipesType
{
    None
}
