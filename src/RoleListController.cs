/*
 * Holds a list of Role items using the generic simple list controller unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoleListController : SimpleListController<Role>
{

}
