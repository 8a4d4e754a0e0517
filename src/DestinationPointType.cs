/*
 * Two kinds of destination point: dirt loading and dirt unloading.
 */
using System;

[Serializable]
public enum DestinationPointType
{ ObjectiveTypeDirtLoad, ObjectiveTypeDirtUnload }
