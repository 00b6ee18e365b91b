/*
 * Tracks a house's freeze timeline as three tick counts, each turned into a DateTime, and derives
 * a 0 to 1 progress and a state from them. Process is local time elapsed since BeginTime divided
 * by the BeginTime to EndTime span. State is None while CoolDownTime is zero, CoolDown from
 * CoolDownTime until BeginTime, Freezing while progress is strictly between 0 and 1, and Frozen
 * from 1 on.
 */
using System;
using Entitas;
using Entitas.CodeGeneration.Attributes;
using UnityEngine;

namespace BrataRen.CityMerge.Components
{
[Game]
public class FrozenHouseComponent : IComponent 
{
    public long CoolDownTime = 0;
    public long BeginTime = 0;
    public long EndTime = 0;

    public float Process 
    {
        get 
        {
            if (BeginTime == 0 || EndTime == 0) 
            {
                return 0;
            }
            
            var beginTime = new DateTime(BeginTime);
            var endTime = new DateTime(EndTime);
            
            var elapsedSeconds = DateTime.Now.Subtract(beginTime).TotalSeconds;
            var totalSeconds = endTime.Subtract(beginTime).TotalSeconds;
            // Example: begin at 0 s, end at 100 s and now at 25 s gives 0.25; before BeginTime the
            // ratio is negative and clamps to 0.
            var process = (float)elapsedSeconds/(float)totalSeconds;
            return Mathf.Clamp(process, 0f, 1f);
        }
    }
    
    public FrozenHouseState State 
    {
        get 
        {
            var process = Process;
            var coolDownDiff = DateTime.Now - new DateTime(CoolDownTime);
            
            if (CoolDownTime == 0) 
            {
                return FrozenHouseState.None;
            }
            
            if (coolDownDiff.TotalMilliseconds >= 0 && DateTime.Now < new DateTime(BeginTime)) 
            {
                return FrozenHouseState.CoolDown;
            }
            
            if (process > 0 && process < 1) 
            {
                return FrozenHouseState.Freezing;
            }
            
            if (process >= 1) 
            {
                return FrozenHouseState.Frozen;
            }
            
            return FrozenHouseState.None;
        }
    }
}
}
