/*
 * Workshop item type with a setUserVote method that takes an up-or-down flag.
 */
using UnityEngine;

public class WorkshopFile
{
    #region Methods

    public void setUserVote(bool _voteUp)
    {
    }

    #endregion
}
