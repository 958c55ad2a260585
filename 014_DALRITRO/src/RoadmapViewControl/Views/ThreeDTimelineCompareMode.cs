/*
 * Lists the view modes for comparison; None comes last, so its value is 9, not 0.
 */
using System.Collections.Generic;

namespace DALRITRO.RoadmapViewControl.Views
{
    public enum ThreeDTimelineCompareMode
    {
        ThreeD,
        Timeline,
        Bubble,
        Panel,
        Freeform,
        Stack,
        Organise,
        Column,
        Doughnut,
        None
    }
}
