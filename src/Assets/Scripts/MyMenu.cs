/*
 * Empty MonoBehaviour component; attaching it adds no behaviour.
 */
using UnityEngine;

public class MyMenu : MonoBehaviour
{
}
