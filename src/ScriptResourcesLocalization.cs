/// <summary>
/// Holds item text as public static string fields that any code can reassign, plus a constant
/// category prefix. Every item has a lowercase _desc field followed by a PascalCase name field, and
/// every field starts empty.
/// </summary>
public class ScriptResourcesLocalization
{
	/// <summary>
	/// As a const, this value is compiled into each caller, so changing it means rebuilding
	/// whatever uses it.
	/// </summary>
	public const string scriptCategory = "Resources/";

	/// <summary>
	/// Each pair follows one naming rule: the description field is the name field in lowercase with
	/// _desc appended, and it is declared just before the name. For example, animalhide_desc goes
	/// with AnimalHide.
	/// </summary>
	public static string animalhide_desc = "";

	public static string AnimalHide = "";

	public static string bluecrystalshard_desc = "";

	public static string BlueCrystalShard = "";

	public static string bone_desc = "";

	public static string Bone = "";

	public static string copperfragment_desc = "";

	public static string CopperFragment = "";

	public static string darkcrystalshard_desc = "";

	public static string DarkCrystalShard = "";

	public static string deadleaf_desc = "";

	public static string DeadLeaf = "";

	public static string draconicfragment_desc = "";

	public static string DraconicFragment = "";

	public static string enchantedfeather_desc = "";

	public static string EnchantedFeather = "";

	public static string feather_desc = "";

	public static string Feather = "";

	public static string glowingfragment_desc = "";

	public static string GlowingFragment = "";

	public static string goldfragment_desc = "";

	public static string GoldFragment = "";

	public static string greencrystalshard_desc = "";

	public static string GreenCrystalShard = "";

	public static string greenleaf_desc = "";

	public static string GreenLeaf = "";

	public static string honey_desc = "";

	public static string Honey = "";

	public static string ironfragment_desc = "";

	public static string IronFragment = "";

	public static string magalitefragment_desc = "";

	public static string MagaliteFragment = "";

	public static string orangecrystalshard_desc = "";

	public static string OrangeCrystalShard = "";

	public static string plantfiber_desc = "";

	public static string PlantFiber = "";

	public static string purplecrystalshard_desc = "";

	public static string PurpleCrystalShard = "";

	public static string redcrystalshard_desc = "";

	public static string RedCrystalShard = "";

	public static string sand_desc = "";

	public static string Sand = "";

	public static string seed_desc = "";

	public static string Seed = "";

	public static string swordstatuebrokenblade_desc = "";

	public static string SwordStatueBrokenBlade = "";

	public static string swordstatuebrokenhandle_desc = "";

	public static string SwordStatueBrokenHandle = "";

	public static string swordstatuebrokenquillon_desc = "";

	public static string SwordStatueBrokenQuillon = "";

	public static string volcanicfragment_desc = "";

	public static string VolcanicFragment = "";

	/// <summary>
	/// These fields are static and not readonly, so a value written to one of them is seen by every
	/// reader in the program until it is written again.
	/// </summary>
	public static string bluecrystalstone_desc = "";

	public static string BlueCrystalStone = "";

	public static string copperslab_desc = "";

	public static string CopperSlab = "";

	public static string darkcrystalstone_desc = "";

	public static string DarkCrystalStone = "";

	public static string draconicslab_desc = "";

	public static string DraconicSlab = "";

	public static string emptypotion_desc = "";

	public static string EmptyPotion = "";

	public static string fabric_desc = "";

	public static string Fabric = "";

	public static string furpiece_desc = "";

	public static string FurPiece = "";

	public static string glowingslab_desc = "";

	public static string GlowingSlab = "";

	public static string goldslab_desc = "";

	public static string GoldSlab = "";

	public static string greencrystalstone_desc = "";

	public static string GreenCrystalStone = "";

	public static string ironslab_desc = "";

	public static string IronSlab = "";

	public static string leatherpiece_desc = "";

	public static string LeatherPiece = "";

	public static string linenpiece_desc = "";

	public static string LinenPiece = "";

	public static string magaliteslab_desc = "";

	public static string MagaliteSlab = "";

	public static string nail_desc = "";

	public static string Nail = "";

	public static string orangecrystalstone_desc = "";

	public static string OrangeCrystalStone = "";

	public static string purplecrystalstone_desc = "";

	public static string PurpleCrystalStone = "";

	public static string redcrystalstone_desc = "";

	public static string RedCrystalStone = "";

	public static string twine_desc = "";

	public static string Twine = "";

	public static string volcanicslab_desc = "";

	public static string VolcanicSlab = "";

	public static string woodchip_desc = "";

	public static string WoodChip = "";

	public static string woodbranch_desc = "";

	public static string WoodBranch = "";

	public static string wooddarkbranch_desc = "";

	public static string WoodDarkBranch = "";

	public static string woodlog_desc = "";

	public static string WoodLog = "";

	public static string woodplank_desc = "";

	public static string WoodPlank = "";

	public static string woodpulp_desc = "";

	public static string WoodPulp = "";

	public static string woodstick_desc = "";

	public static string WoodStick = "";

	public static string wornchest_desc = "";

	public static string WornChest = "";

	public static string linenchest_desc = "";

	public static string LinenChest = "";

	public static string paddedchest_desc = "";

	public static string PaddedChest = "";

	public static string hidechest_desc = "";

	public static string HideChest = "";

	public static string furchest_desc = "";

	public static string FurChest = "";

	public static string leatherchest_desc = "";

	public static string LeatherChest = "";

	public static string studdedchest_desc = "";

	public static string StuddedChest = "";

	public static string scaledchest_desc = "";

	public static string ScaledChest = "";

	public static string chainchest_desc = "";

	public static string ChainChest = "";

	public static string ironchest_desc = "";

	public static string IronChest = "";

	public static string steelchest_desc = "";

	public static string SteelChest = "";

	public static string platedchest_desc = "";

	public static string PlatedChest = "";

	public static string worngloves_desc = "";

	public static string WornGloves = "";

	public static string linengloves_desc = "";

	public static string LinenGloves = "";

	public static string paddedgloves_desc = "";

	public static string PaddedGloves = "";

	public static string hidegloves_desc = "";

	public static string HideGloves = "";

	public static string furgloves_desc = "";

	public static string FurGloves = "";

	public static string leathergloves_desc = "";

	public static string LeatherGloves = "";

	public static string studdedgloves_desc = "";

	public static string StuddedGloves = "";

	public static string scaledgloves_desc = "";

	public static string ScaledGloves = "";

	public static string chaingloves_desc = "";

	public static string ChainGloves = "";

	public static string irongloves_desc = "";

	public static string IronGloves = "";

	public static string steelgloves_desc = "";

	public static string SteelGloves = "";

	public static string platedgloves_desc = "";

	public static string PlatedGloves = "";

	public static string wornhelmet_desc = "";

	public static string WornHelmet = "";

	public static string linenhelmet_desc = "";

	public static string LinenHelmet = "";

	public static string paddedhelmet_desc = "";

	public static string PaddedHelmet = "";

	public static string hidehelmet_desc = "";

	public static string HideHelmet = "";

	public static string furhelmet_desc = "";

	public static string FurHelmet = "";

	public static string leatherhelmet_desc = "";

	public static string LeatherHelmet = "";

	public static string studdedhelmet_desc = "";

	public static string StuddedHelmet = "";

	public static string scaledhelmet_desc = "";

	public static string ScaledHelmet = "";

	public static string chainhelmet_desc = "";

	public static string ChainHelmet = "";

	public static string ironhelmet_desc = "";

	public static string IronHelmet = "";

	public static string steelhelmet_desc = "";

	public static string SteelHelmet = "";

	public static string platedhelmet_desc = "";

	public static string PlatedHelmet = "";

	public static string charmnecklace_desc = "";

	public static string CharmNecklace = "";

	public static string ethernecklace_desc = "";

	public static string EtherNecklace = "";

	public static string fearlessnecklace_desc = "";

	public static string FearlessNecklace = "";

	public static string fortitudenecklace_desc = "";

	public static string FortitudeNecklace = "";

	public static string protectionnecklace_desc = "";

	public static string ProtectionNecklace = "";

	public static string resistancenecklace_desc = "";

	public static string ResistanceNecklace = "";

	public static string shadownecklace_desc = "";

	public static string ShadowNecklace = "";

	public static string speednecklace_desc = "";

	public static string SpeedNecklace = "";

	public static string titannecklace_desc = "";

	public static string TitanNecklace = "";

	public static string vigournecklace_desc = "";

	public static string VigourNecklace = "";

	public static string draconicnecklace_desc = "";

	public static string DraconicNecklace = "";

	public static string volcanicnecklace_desc = "";

	public static string VolcanicNecklace = "";

	public static string ironnecklace_desc = "";

	public static string IronNecklace = "";

	public static string goldnecklace_desc = "";

	public static string GoldNecklace = "";

	public static string charmring_desc = "";

	public static string CharmRing = "";

	public static string etherring_desc = "";

	public static string EtherRing = "";

	public static string fearlessring_desc = "";

	public static string FearlessRing = "";

	public static string fortitudering_desc = "";

	public static string FortitudeRing = "";

	public static string protectionring_desc = "";

	public static string ProtectionRing = "";

	public static string resistancering_desc = "";

	public static string ResistanceRing = "";

	public static string shadowring_desc = "";

	public static string ShadowRing = "";

	public static string speedring_desc = "";

	public static string SpeedRing = "";

	public static string titanring_desc = "";

	public static string TitanRing = "";

	public static string vigourring_desc = "";

	public static string VigourRing = "";

	public static string draconicring_desc = "";

	public static string DraconicRing = "";

	public static string volcanicring_desc = "";

	public static string VolcanicRing = "";

	public static string ironring_desc = "";

	public static string IronRing = "";

	public static string goldring_desc = "";

	public static string GoldRing = "";

	public static string buckler_desc = "";

	public static string Buckler = "";

	public static string heatershield_desc = "";

	public static string HeaterShield = "";

	public static string kiteshield_desc = "";

	public static string KiteShield = "";

	public static string woodenshield_desc = "";

	public static string WoodenShield = "";

	public static string leathershield_desc = "";

	public static string LeatherShield = "";

	public static string reinforcedshield_desc = "";

	public static string ReinforcedShield = "";

	public static string spikedshield_desc = "";

	public static string SpikedShield = "";

	public static string irongreatshield_desc = "";

	public static string IronGreatShield = "";

	public static string steelgreatshield_desc = "";

	public static string SteelGreatShield = "";

	public static string towershield_desc = "";

	public static string TowerShield = "";

	public static string firestaff_desc = "";

	public static string FireStaff = "";

	public static string froststaff_desc = "";

	public static string FrostStaff = "";

	public static string lightstaff_desc = "";

	public static string LightStaff = "";

	public static string manastaff_desc = "";

	public static string ManaStaff = "";

	public static string poisonstaff_desc = "";

	public static string PoisonStaff = "";

	public static string stonestaff_desc = "";

	public static string StoneStaff = "";

	public static string worntrousers_desc = "";

	public static string WornTrousers = "";

	public static string linentrousers_desc = "";

	public static string LinenTrousers = "";

	public static string paddedtrousers_desc = "";

	public static string PaddedTrousers = "";

	public static string hidetrousers_desc = "";

	public static string HideTrousers = "";

	public static string furtrousers_desc = "";

	public static string FurTrousers = "";

	public static string leathertrousers_desc = "";

	public static string LeatherTrousers = "";

	public static string studdedtrousers_desc = "";

	public static string StuddedTrousers = "";

	public static string scaledtrousers_desc = "";

	public static string ScaledTrousers = "";

	public static string chaintrousers_desc = "";

	public static string ChainTrousers = "";

	public static string irontrousers_desc = "";

	public static string IronTrousers = "";

	public static string steeltrousers_desc = "";

	public static string SteelTrousers = "";

	public static string platedtrousers_desc = "";

	public static string PlatedTrousers = "";

	/// <summary>
	/// The key entries follow the same pattern as the rest, with the description field first and
	/// then the name field.
	/// </summary>
	public static string goldkey_desc = "";

	public static string GoldKey = "";

	public static string ironkey_desc = "";

	public static string IronKey = "";

	public static string silverkey_desc = "";

	public static string SilverKey = "";

	public static string firekey_desc = "";

	public static string FireKey = "";

	public static string onyxkey_desc = "";

	public static string OnyxKey = "";

	public static string solidkey_desc = "";

	public static string SolidKey = "";

	public static string crystalkey_desc = "";

	public static string CrystalKey = "";

	public static string copperkey_desc = "";

	public static string CopperKey = "";

	public static string leverkey_desc = "";

	public static string LeverKey = "";

	public static string chestkey_desc = "";

	public static string ChestKey = "";

	public static string skullkey_desc = "";

	public static string SkullKey = "";

	public static string brokenknife_desc = "";

	public static string BrokenKnife = "";

	public static string brokendagger_desc = "";

	public static string BrokenDagger = "";

	public static string dagger_desc = "";

	public static string Dagger = "";

	public static string knife_desc = "";

	public static string Knife = "";

	public static string poignard_desc = "";

	public static string Poignard = "";

	public static string parryingdagger_desc = "";

	public static string ParryingDagger = "";

	public static string daggerbreaker_desc = "";

	public static string DaggerBreaker = "";

	public static string kris_desc = "";

	public static string Kris = "";

	public static string brokenshortsword_desc = "";

	public static string BrokenShortSword = "";

	public static string shortsword_desc = "";

	public static string ShortSword = "";

	public static string bastardsword_desc = "";

	public static string BastardSword = "";

	public static string longsword_desc = "";

	public static string LongSword = "";

	public static string flamberge_desc = "";

	public static string Flamberge = "";

	public static string falchion_desc = "";

	public static string Falchion = "";

	public static string scimitar_desc = "";

	public static string Scimitar = "";

	public static string swordstatuecomplete_desc = "";

	public static string SwordStatueComplete = "";

	public static string handaxe_desc = "";

	public static string HandAxe = "";

	public static string waraxe_desc = "";

	public static string WarAxe = "";

	public static string wartomahawk_desc = "";

	public static string WarTomahawk = "";

	public static string greataxe_desc = "";

	public static string GreatAxe = "";

	public static string battleaxe_desc = "";

	public static string BattleAxe = "";

	public static string club_desc = "";

	public static string Club = "";

	public static string spikedclub_desc = "";

	public static string SpikedClub = "";

	public static string mace_desc = "";

	public static string Mace = "";

	public static string morningstar_desc = "";

	public static string MorningStar = "";

	public static string pickaxe_desc = "";

	public static string PickAxe = "";

	public static string torch_desc = "";

	public static string Torch = "";

	public static string hammer_desc = "";

	public static string Hammer = "";

	public static string broadsword_desc = "";

	public static string BroadSword = "";

	public static string claymore_desc = "";

	public static string Claymore = "";

	public static string espadon_desc = "";

	public static string Espadon = "";

	public static string greatsword_desc = "";

	public static string GreatSword = "";

	public static string greathammer_desc = "";

	public static string GreatHammer = "";

	public static string giantclub_desc = "";

	public static string GiantClub = "";

	public static string giantspikedclub_desc = "";

	public static string GiantSpikedClub = "";

	public static string maul_desc = "";

	public static string Maul = "";

	public static string scytheofjustice_desc = "";

	public static string ScytheOfJustice = "";

	public static string spikedmaul_desc = "";

	public static string SpikedMaul = "";

	public static string shortjavellin_desc = "";

	public static string ShortJavellin = "";

	public static string longjavellin_desc = "";

	public static string LongJavellin = "";

	public static string throwingaxe_desc = "";

	public static string ThrowingAxe = "";

	public static string throwingtomahawk_desc = "";

	public static string ThrowingTomahawk = "";

	public static string throwingknife_desc = "";

	public static string ThrowingKnife = "";

	public static string throwingdart_desc = "";

	public static string ThrowingDart = "";

	public static string shuriken_desc = "";

	public static string Shuriken = "";

	public static string spear_desc = "";

	public static string Spear = "";

	public static string firebomb_desc = "";

	public static string FireBomb = "";

	public static string icebomb_desc = "";

	public static string IceBomb = "";

	public static string stone_desc = "";

	public static string Stone = "";

	public static string poisonbomb_desc = "";

	public static string PoisonBomb = "";

	public static string shortbow_desc = "";

	public static string ShortBow = "";

	public static string longbow_desc = "";

	public static string LongBow = "";

	public static string decurvedbow_desc = "";

	public static string DecurvedBow = "";

	public static string compositebow_desc = "";

	public static string CompositeBow = "";

	public static string greatbow_desc = "";

	public static string GreatBow = "";

	public static string lightcrossbow_desc = "";

	public static string LightCrossbow = "";

	public static string heavycrossbow_desc = "";

	public static string HeavyCrossbow = "";

	public static string compositecrossbow_desc = "";

	public static string CompositeCrossbow = "";

	public static string greatcrossbow_desc = "";

	public static string GreatCrossbow = "";

	public static string minorpotionhealing_desc = "";

	public static string MinorPotionHealing = "";

	public static string majorpotionhealing_desc = "";

	public static string MajorPotionHealing = "";

	public static string greaterpotionhealing_desc = "";

	public static string GreaterPotionHealing = "";

	public static string advancepotionhealing_desc = "";

	public static string AdvancePotionHealing = "";

	public static string enchantedpotionhealing_desc = "";

	public static string EnchantedPotionHealing = "";

	public static string minorpotionspirit_desc = "";

	public static string MinorPotionSpirit = "";

	public static string majorpotionspirit_desc = "";

	public static string MajorPotionSpirit = "";

	public static string greaterpotionspirit_desc = "";

	public static string GreaterPotionSpirit = "";

	public static string advancepotionspirit_desc = "";

	public static string AdvancePotionSpirit = "";

	public static string enchantedpotionspirit_desc = "";

	public static string EnchantedPotionSpirit = "";

	public static string minorpotionantipoison_desc = "";

	public static string MinorPotionAntiPoison = "";

	public static string majorpotionantipoison_desc = "";

	public static string MajorPotionAntiPoison = "";

	public static string greaterpotionantipoison_desc = "";

	public static string GreaterPotionAntiPoison = "";

	public static string advancepotionantipoison_desc = "";

	public static string AdvancePotionAntiPoison = "";

	public static string enchantedpotionantipoison_desc = "";

	public static string EnchantedPotionAntiPoison = "";

	public static string minorpotionunderwater_desc = "";

	public static string MinorPotionUnderwater = "";

	public static string majorpotionunderwater_desc = "";

	public static string MajorPotionUnderwater = "";

	public static string greaterpotionunderwater_desc = "";

	public static string GreaterPotionUnderwater = "";

	public static string advancepotionunderwater_desc = "";

	public static string AdvancePotionUnderwater = "";

	public static string enchantedpotionunderwater_desc = "";

	public static string EnchantedPotionUnderwater = "";

	public static string minorpotionstrength_desc = "";

	public static string MinorPotionStrength = "";

	public static string majorpotionstrength_desc = "";

	public static string MajorPotionStrength = "";

	public static string greaterpotionstrength_desc = "";

	public static string GreaterPotionStrength = "";

	public static string advancepotionstrength_desc = "";

	public static string AdvancePotionStrength = "";

	public static string enchantedpotionstrength_desc = "";

	public static string EnchantedPotionStrength = "";

	public static string minorpotiondexterity_desc = "";

	public static string MinorPotionDexterity = "";

	public static string majorpotiondexterity_desc = "";

	public static string MajorPotionDexterity = "";

	public static string greaterpotiondexterity_desc = "";

	public static string GreaterPotionDexterity = "";

	public static string advancepotiondexterity_desc = "";

	public static string AdvancePotionDexterity = "";

	public static string enchantedpotiondexterity_desc = "";

	public static string EnchantedPotionDexterity = "";

	public static string minorpotionluck_desc = "";

	public static string MinorPotionLuck = "";

	public static string majorpotionluck_desc = "";

	public static string MajorPotionLuck = "";

	public static string greaterpotionluck_desc = "";

	public static string GreaterPotionLuck = "";

	public static string advancepotionluck_desc = "";

	public static string AdvancePotionLuck = "";

	public static string enchantedpotionluck_desc = "";

	public static string EnchantedPotionLuck = "";

	public static string minorpotionlightweight_desc = "";

	public static string MinorPotionLightweight = "";

	public static string majorpotionlightweight_desc = "";

	public static string MajorPotionLightweight = "";

	public static string greaterpotionlightweight_desc = "";

	public static string GreaterPotionLightweight = "";

	public static string advancepotionlightweight_desc = "";

	public static string AdvancePotionLightweight = "";

	public static string enchantedpotionlightweight_desc = "";

	public static string EnchantedPotionLightweight = "";

	public static string minorpotioninvisibility_desc = "";

	public static string MinorPotionInvisibility = "";

	public static string majorpotioninvisibility_desc = "";

	public static string MajorPotionInvisibility = "";

	public static string greaterpotioninvisibility_desc = "";

	public static string GreaterPotionInvisibility = "";

	public static string advancepotioninvisibility_desc = "";

	public static string AdvancePotionInvisibility = "";

	public static string enchantedpotioninvisibility_desc = "";

	public static string EnchantedPotionInvisibility = "";

	public static string wornboots_desc = "";

	public static string WornBoots = "";

	public static string linenboots_desc = "";

	public static string LinenBoots = "";

	public static string paddedboots_desc = "";

	public static string PaddedBoots = "";

	public static string hideboots_desc = "";

	public static string HideBoots = "";

	public static string furboots_desc = "";

	public static string FurBoots = "";

	public static string leatherboots_desc = "";

	public static string LeatherBoots = "";

	public static string studdedboots_desc = "";

	public static string StuddedBoots = "";

	public static string scaledboots_desc = "";

	public static string ScaledBoots = "";

	public static string chainboots_desc = "";

	public static string ChainBoots = "";

	public static string ironboots_desc = "";

	public static string IronBoots = "";

	public static string steelboots_desc = "";

	public static string SteelBoots = "";

	public static string platedboots_desc = "";

	public static string PlatedBoots = "";

	public static string woodenarrow_desc = "";

	public static string WoodenArrow = "";

	public static string ironarrow_desc = "";

	public static string IronArrow = "";

	public static string firearrow_desc = "";

	public static string FireArrow = "";

	public static string frostarrow_desc = "";

	public static string FrostArrow = "";

	public static string poisonarrow_desc = "";

	public static string PoisonArrow = "";

	public static string woodenbolt_desc = "";

	public static string WoodenBolt = "";

	public static string ironbolt_desc = "";

	public static string IronBolt = "";

	public static string firebolt_desc = "";

	public static string FireBolt = "";

	public static string frostbolt_desc = "";

	public static string FrostBolt = "";

	public static string poisonbolt_desc = "";

	public static string PoisonBolt = "";

	public static string bookcharm_desc = "";

	public static string BookCharm = "";

	public static string bookether_desc = "";

	public static string BookEther = "";

	public static string bookfearless_desc = "";

	public static string BookFearless = "";

	public static string bookfortitude_desc = "";

	public static string BookFortitude = "";

	public static string bookprotection_desc = "";

	public static string BookProtection = "";

	public static string bookshadow_desc = "";

	public static string BookShadow = "";

	public static string bookvigour_desc = "";

	public static string BookVigour = "";

	public static string bookchapter1_desc = "";

	public static string BookChapter1 = "";

	public static string bookchapter2_desc = "";

	public static string BookChapter2 = "";

	public static string bookchapter3_desc = "";

	public static string BookChapter3 = "";

	public static string bookchapter4_desc = "";

	public static string BookChapter4 = "";

	public static string bookchapter5_desc = "";

	public static string BookChapter5 = "";

	public static string bookchapter6_desc = "";

	public static string BookChapter6 = "";

	public static string bookchapter7_desc = "";

	public static string BookChapter7 = "";

	public static string bookchapter8_desc = "";

	public static string BookChapter8 = "";

	public static string bookchapter9_desc = "";

	public static string BookChapter9 = "";

	/// <summary>
	/// To add an item, declare both fields in the same lowercase _desc and PascalCase pattern so
	/// that the pairing stays consistent.
	/// </summary>
	public static string bookchapter10_desc = "";

	public static string BookChapter10 = "";
}
