/*
 * A serializable holder that counts deaths for each death type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

[Serializable]
public class StatisticsStateData
{
    public Dictionary<DeathType, int> Deaths = new Dictionary<DeathType, int>();
}
