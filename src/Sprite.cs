/*
 * Base behaviour holding a Type string and an overridable Action that does nothing here.
 */
using UnityEngine;

public class Sprite : MonoBehaviour
{
    #region Fields
    public string Type = string.Empty;
    #endregion

    #region Methods
    public virtual void Action()
    {

    }
    #endregion
}
