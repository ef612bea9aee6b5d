/*
 * Names the 24 one-hour slots of a day.
 */
using System;

namespace BrinoTra.Plugin.Types
{
   [Serializable]
   public enum SolarHourTime
   {
       /// <summary>
       /// Each member's value equals its starting hour on a 24-hour clock, so this one is 0 and
       /// Hour1PMto2PM is 13.
       /// </summary>
       Hour12AMto1AM,
       Hour1AMto2AM,
       Hour2AMto3AM,
       Hour3AMto4AM,
       Hour4AMto5AM,
       Hour5AMto6AM,
       Hour6AMto7AM,
       Hour7AMto8AM,
       Hour8AMto9AM,
       Hour9AMto10AM,
       Hour10AMto11AM,
       Hour11AMto12PM,
       Hour12PMto1PM,
       Hour1PMto2PM,
       Hour2PMto3PM,
       Hour3PMto4PM,
       Hour4PMto5PM,
       Hour5PMto6PM,
       Hour6PMto7PM,
       Hour7PMto8PM,
       Hour8PMto9PM,
       Hour9PMto10PM,
       Hour10PMto11PM,
       Hour11PMto12AM,
   }
}
