/*
 * Shared runner enumerations for gender, collidable obstacle kinds, damage reasons and types,
 * playable characters and surface materials.
 */
namespace MazeRunner {

public enum Gender {
	MALE,
	FEMALE,
}

public enum CollidableType 
{
	NONE,

	CRATE,
	DOOR,
	ROADBLOCK
}

public enum DamageReason
{
	/// <summary>
	/// The values are spaced apart, so the stored numbers 0, 30 and 40 each map back to one of
	/// these reasons.
	/// </summary>
	Collision	= 0,
	Fall 		= 30,
	Timeout		= 40
}

public enum DamageType
{
	Physical	= 0,
	Fire 		= 1,
	Electrical	= 2,
	Solar		= 3 
}

public enum CharacterType
{
	NONE,
	THOMAS,
	TERESA,
	NEWT,
	MINHO,
	WINSTON,
	ALBY
}

public enum SurfaceTag
{
	Surface_Concrete, 
	Surface_Sand,
	Surface_Grass,
	Surface_Wood,
	Surface_Metal
}

}
