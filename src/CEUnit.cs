/*
 * Declares CEUnit as an REUnit subclass that adds no members of its own.
 */
using UnityEngine;

public class CEUnit : REUnit 
{


}
