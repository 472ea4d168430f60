/*
 * Serializable holder for one string list, inventaire.
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalmevan;

#pragma warning disable 0169

[Serializable]
public class SaveInventory
{
    public List<string> inventaire;
}
