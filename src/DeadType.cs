/// <summary>
/// Ways a character dies: by animation, ragdoll, thrown child or replaced object.
/// </summary>
public enum DeadType
{
	ByAnimation,
	ByRagdoll,
	ByThrowingChild,
	ByReplacingObject
}
