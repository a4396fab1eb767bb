/*
 * Declares the game's shared enumerations: produced and map-found item kinds, save options,
 * ingredient units, level states, animal, bird and dog types, particle kinds, mission actions,
 * achievements, machines, buildings, descriptions, player actions, and the music and sound effect
 * identifiers. None of them holds logic; they only give names to values.
 */
using UnityEngine;

/// <summary>
/// The type opf item that can produced or found in the map.
/// </summary>
public enum ItemType
{
	//produced
	Egg,
	Meat,
	Milk,
	Cheese,
	Dough,
	Bacon,
	Pizza,
	CheeseCake,
	Burger,
	//found in map
	Tomat,
	Strawberry,
	Suger,
	Lettuce,
}

public enum SaveOption
{
	Levels,
	Conditions
}

//units
public enum IngredientUnit
{
	Spoon,
	Cup,
	Bowl,
	Piece
}

public enum LevelState
{
	LOCKED,
	UNLOCKED,
	CURRENT
}


public enum AnimalType
{
	/// <summary>
	/// Animals start at 100, birds at 200 and dogs at 300, which keeps these three numbering ranges
	/// apart.
	/// </summary>
	Chicken = 100,
	Sheep = 101,
	Cow = 102,
	Pig = 103
}

public enum BirdType {
	Bird1 = 200
}

public enum AnimalState{
	EAT, WALK, DIE
}

public enum DogType {
	Dog1 = 300
}

public enum ParticleType {
	WATERJET, SMOKEBULK, SMOKEBULKITEMS
}

public enum MissionAction{Collect, Have, Gold}

public enum AchievementType{
	CHICKEN1,
	PIG1,
	COW1,
	GOLD5000,
	BIRDS10
}	

public enum Machines
{
	Dough, Sausage, Cheese, Pizza, Cake, Burger, Warehouse, WaterWell, Boat, Plane
}

public enum BuildingType
{
	DoughMachine, BaconMachine, CheeseMachine,  PizzaMachine,  CheeseCakeMachine, BurgerMachine
}

public enum Description
{
	CHICKEN, PIG, COW, CROW, WAREHOUSE, DOUGHMACHINE, PLANE, BOAT
}

public enum ActionType
{
	NONE, PLENTGRASS, COLLECTITEM, BUYANIMAL, CATCHCROW, OPENWAREHOUSE, ADDCROWTOSLOT, SELL, UPGRADEDOUGH, STRATCRAFTDOUGH, COLLECTDOUGH, ADDEGGTOSLOT
}

public enum MFX{
	EMPTY, MAPENV, WAVESANDBIRDS, INGAMEENV
}

public enum SFX {
	EMPTY = 0,
	CHICKEN = 1,
	COW = 2,
	PIG = 3,
	DOG = 4,
	CROW = 5,
	WATERMACHINECLICK = 6,
	WTERMACHINEFILLING = 7,
	PLANTGRASS = 8,
	CROWCOMMING = 9,
	PLANEGO = 10,
	PLANECOME = 11,
	CLOCKRINGING = 12,
	MISSTARGET = 13,
	POPUP = 14,
	NORMALCLICK = 15,
	CLOSECLICK = 16,
	/// <summary>
	/// Members without an explicit value continue from CLOSECLICK (16), so OPENGIFT is 17 and
	/// INVALIDACTION is 27.
	/// </summary>
	OPENGIFT, FIREWORK, BOOST, CLEAR, ADD, MISSIONCOMPLETED,WIN,LOSE,TIMEOUT, SHINE, INVALIDACTION
}
