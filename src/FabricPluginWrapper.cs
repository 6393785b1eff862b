/*
 * Adds nothing to BIWrapper; BIManager uses it as the type of its Fabric backend field.
 */
using UnityEngine;

public abstract class FabricPluginWrapper : BIWrapper
{

}
