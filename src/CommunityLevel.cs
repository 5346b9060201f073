/*
 * Community level type that adds nothing to its WorkshopFile base.
 */
using UnityEngine;

public class CommunityLevel : WorkshopFile
{
}
