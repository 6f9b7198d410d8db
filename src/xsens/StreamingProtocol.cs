using UnityEngine;

namespace xsens
{
    /// <summary>
    /// Values are sent over the wire, so the numbers must stay as they are; 6 to 9 are unused.
    /// </summary>
    public enum StreamingProtocol
    {
        SPPoseEuler = 1,
        SPPoseQuaternion = 2,
        SPPosePositions = 3,
        /** Legacy streaming format with tag positions, which is computed identical to the xsens internal simplified model
            However, this protocol is corrupted in the improved orientation correction algorithm. Do not use uness absolutely necessary.*/
        SPTagPositionsLegacy = 4,
        SPPoseUnity3D = 5,
        /** \deprecated Scaling info is concatenated with live streams from MVN 3.0. Parallel scaling stream was discarded.
            This protocol will be removed in future. Please use SPMetaMoreMeta*/
        SPMetaScalingLegacy = 10,
        SPMetaPropInfoLegacy = 11,
        /** Meta data package containing scaling information and other meta info.
            Content is defined by MVNMetaMoreMeta protocol in mvnetDL by merging previous sensor property, scaling and prop-info protocols.
            This protocol was used in MVN 3.X and is used in Unity plugin up to 2017. Will not be used in Unity 2017 and newer.
            \deprecated use protocol value SPMetaScaling=13 instead*/
        SPMetaMoreMeta = 12,
        /// <summary>
        /// Metadata format to use in place of SPMetaMoreMeta and SPMetaScalingLegacy.
        /// </summary>
        SPMetaScaling = 13,
    };


}
