/*
 * Public MonoBehaviour methods that raise runtime failures when called: recursion with no base
 * case, an out-of-range array write, or dereferencing the serialized object when it is unassigned.
 */
using UnityEngine;


public class CrashTesting : MonoBehaviour
{
	[SerializeField]
	GameObject someObject;

	public CrashTesting()
	{

	}

	public void StackOverflow(int i)
	{
		StackOverflow(i++);
	}

	public void OutOfBounds()
	{
		int[] foo = new int[5];
		foo[10] = 5;
	}

	public void UndefinedFunction()
	{
	}

	public void UninitialisedObject()
	{
		someObject.transform.Translate(new Vector3(0, 100, 100));
	}
}
