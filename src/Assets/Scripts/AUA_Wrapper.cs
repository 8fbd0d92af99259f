/*
 * Empty class with no members, so it holds no state and does no work.
 */
using UnityEngine;


public class AUA_Wrapper
{

}
