using UnityEngine;

/// <summary>
/// A menu panel of the gameplay scene; gamplaymanager opens and closes it.
/// </summary>
public class Menu1 : MonoBehaviour
{
}
