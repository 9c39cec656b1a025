namespace ObroVik.MSO
{
    /// <summary>
    /// Specifies the external field IDs for many assignment-specific fields in Microsoft Project. 
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXAssignmentField
    {
        /// <summary>
        /// 255852572
        /// </summary>
        afAssignmentActualCost = 255852572,
        /// <summary>
        /// 255852567
        /// </summary>
        afAssignmentActualFinish = 255852567,
        /// <summary>
        /// 255852574
        /// </summary>
        afAssignmentActualOvertimeCost = 255852574,
        /// <summary>
        /// 255852557
        /// </summary>
        afAssignmentActualOvertimeWork = 255852557,
        /// <summary>
        /// 255853175
        /// </summary>
        afAssignmentActualOvtWorkProtected = 255853175,
        /// <summary>
        /// 255852566
        /// </summary>
        afAssignmentActualStart = 255852566,
        /// <summary>
        /// 255852554
        /// </summary>
        afAssignmentActualWork = 255852554,
        /// <summary>
        /// 255853174
        /// </summary>
        afAssignmentActualWorkProtected = 255853174,
        /// <summary>
        /// 255852580
        /// </summary>
        afAssignmentACWP = 255852580,
        /// <summary>
        /// 255852551
        /// </summary>
        afAssignmentAssignmentUnits = 255852551,
        /// <summary>
        /// 255852915
        /// </summary>
        afAssignmentBaseline10Cost = 255852915,
        /// <summary>
        /// 255852921
        /// </summary>
        afAssignmentBaseline10Finish = 255852921,
        /// <summary>
        /// 255852920
        /// </summary>
        afAssignmentBaseline10Start = 255852920,
        /// <summary>
        /// 255852914
        /// </summary>
        afAssignmentBaseline10Work = 255852914,
        /// <summary>
        /// 255852834
        /// </summary>
        afAssignmentBaseline1Cost = 255852834,
        /// <summary>
        /// 255852840
        /// </summary>
        afAssignmentBaseline1Finish = 255852840,
        /// <summary>
        /// 255852839
        /// </summary>
        afAssignmentBaseline1Start = 255852839,
        /// <summary>
        /// 255852833
        /// </summary>
        afAssignmentBaseline1Work = 255852833,
        /// <summary>
        /// 255852843
        /// </summary>
        afAssignmentBaseline2Cost = 255852843,
        /// <summary>
        /// 255852849
        /// </summary>
        afAssignmentBaseline2Finish = 255852849,
        /// <summary>
        /// 255852848
        /// </summary>
        afAssignmentBaseline2Start = 255852848,
        /// <summary>
        /// 255852842
        /// </summary>
        afAssignmentBaseline2Work = 255852842,
        /// <summary>
        /// 255852852
        /// </summary>
        afAssignmentBaseline3Cost = 255852852,
        /// <summary>
        /// 255852858
        /// </summary>
        afAssignmentBaseline3Finish = 255852858,
        /// <summary>
        /// 255852857
        /// </summary>
        afAssignmentBaseline3Start = 255852857,
        /// <summary>
        /// 255852851
        /// </summary>
        afAssignmentBaseline3Work = 255852851,
        /// <summary>
        /// 255852861
        /// </summary>
        afAssignmentBaseline4Cost = 255852861,
        /// <summary>
        /// 255852867
        /// </summary>
        afAssignmentBaseline4Finish = 255852867,
        /// <summary>
        /// 255852866
        /// </summary>
        afAssignmentBaseline4Start = 255852866,
        /// <summary>
        /// 255852860
        /// </summary>
        afAssignmentBaseline4Work = 255852860,
        /// <summary>
        /// 255852870
        /// </summary>
        afAssignmentBaseline5Cost = 255852870,
        /// <summary>
        /// 255852876
        /// </summary>
        afAssignmentBaseline5Finish = 255852876,
        /// <summary>
        /// 255852875
        /// </summary>
        afAssignmentBaseline5Start = 255852875,
        /// <summary>
        /// 255852869
        /// </summary>
        afAssignmentBaseline5Work = 255852869,
        /// <summary>
        /// 255852879
        /// </summary>
        afAssignmentBaseline6Cost = 255852879,
        /// <summary>
        /// 255852885
        /// </summary>
        afAssignmentBaseline6Finish = 255852885,
        /// <summary>
        /// 255852884
        /// </summary>
        afAssignmentBaseline6Start = 255852884,
        /// <summary>
        /// 255852878
        /// </summary>
        afAssignmentBaseline6Work = 255852878,
        /// <summary>
        /// 255852888
        /// </summary>
        afAssignmentBaseline7Cost = 255852888,
        /// <summary>
        /// 255852894
        /// </summary>
        afAssignmentBaseline7Finish = 255852894,
        /// <summary>
        /// 255852893
        /// </summary>
        afAssignmentBaseline7Start = 255852893,
        /// <summary>
        /// 255852887
        /// </summary>
        afAssignmentBaseline7Work = 255852887,
        /// <summary>
        /// 255852897
        /// </summary>
        afAssignmentBaseline8Cost = 255852897,
        /// <summary>
        /// 255852903
        /// </summary>
        afAssignmentBaseline8Finish = 255852903,
        /// <summary>
        /// 255852902
        /// </summary>
        afAssignmentBaseline8Start = 255852902,
        /// <summary>
        /// 255852896
        /// </summary>
        afAssignmentBaseline8Work = 255852896,
        /// <summary>
        /// 255852906
        /// </summary>
        afAssignmentBaseline9Cost = 255852906,
        /// <summary>
        /// 255852912
        /// </summary>
        afAssignmentBaseline9Finish = 255852912,
        /// <summary>
        /// 255852911
        /// </summary>
        afAssignmentBaseline9Start = 255852911,
        /// <summary>
        /// 255852905
        /// </summary>
        afAssignmentBaseline9Work = 255852905,
        /// <summary>
        /// 255852576
        /// </summary>
        afAssignmentBaselineCost = 255852576,
        /// <summary>
        /// 255852691
        /// </summary>
        afAssignmentBaselineFinish = 255852691,
        /// <summary>
        /// 255852690
        /// </summary>
        afAssignmentBaselineStart = 255852690,
        /// <summary>
        /// 255852560
        /// </summary>
        afAssignmentBaselineWork = 255852560,
        /// <summary>
        /// 255852579
        /// </summary>
        afAssignmentBCWP = 255852579,
        /// <summary>
        /// 255852578
        /// </summary>
        afAssignmentBCWS = 255852578,
        /// <summary>
        /// 255852616
        /// </summary>
        afAssignmentConfirmed = 255852616,
        /// <summary>
        /// 255852570
        /// </summary>
        afAssignmentCost = 255852570,
        /// <summary>
        /// 255852663
        /// </summary>
        afAssignmentCost1 = 255852663,
        /// <summary>
        /// 255852709
        /// </summary>
        afAssignmentCost10 = 255852709,
        /// <summary>
        /// 255852664
        /// </summary>
        afAssignmentCost2 = 255852664,
        /// <summary>
        /// 255852665
        /// </summary>
        afAssignmentCost3 = 255852665,
        /// <summary>
        /// 255852703
        /// </summary>
        afAssignmentCost4 = 255852703,
        /// <summary>
        /// 255852704
        /// </summary>
        afAssignmentCost5 = 255852704,
        /// <summary>
        /// 255852705
        /// </summary>
        afAssignmentCost6 = 255852705,
        /// <summary>
        /// 255852706
        /// </summary>
        afAssignmentCost7 = 255852706,
        /// <summary>
        /// 255852707
        /// </summary>
        afAssignmentCost8 = 255852707,
        /// <summary>
        /// 255852708
        /// </summary>
        afAssignmentCost9 = 255852708,
        /// <summary>
        /// 255852624
        /// </summary>
        afAssignmentCostRateTable = 255852624,
        /// <summary>
        /// 255852582
        /// </summary>
        afAssignmentCostVariance = 255852582,
        /// <summary>
        /// 255853178
        /// </summary>
        afAssignmentCreated = 255853178,
        /// <summary>
        /// 255852791
        /// </summary>
        afAssignmentCV = 255852791,
        /// <summary>
        /// 255852710
        /// </summary>
        afAssignmentDate1 = 255852710,
        /// <summary>
        /// 255852719
        /// </summary>
        afAssignmentDate10 = 255852719,
        /// <summary>
        /// 255852711
        /// </summary>
        afAssignmentDate2 = 255852711,
        /// <summary>
        /// 255852712
        /// </summary>
        afAssignmentDate3 = 255852712,
        /// <summary>
        /// 255852713
        /// </summary>
        afAssignmentDate4 = 255852713,
        /// <summary>
        /// 255852714
        /// </summary>
        afAssignmentDate5 = 255852714,
        /// <summary>
        /// 255852715
        /// </summary>
        afAssignmentDate6 = 255852715,
        /// <summary>
        /// 255852716
        /// </summary>
        afAssignmentDate7 = 255852716,
        /// <summary>
        /// 255852717
        /// </summary>
        afAssignmentDate8 = 255852717,
        /// <summary>
        /// 255852718
        /// </summary>
        afAssignmentDate9 = 255852718,
        /// <summary>
        /// 255852569
        /// </summary>
        afAssignmentDelay = 255852569,
        /// <summary>
        /// 255852657
        /// </summary>
        afAssignmentDuration1 = 255852657,
        /// <summary>
        /// 255852726
        /// </summary>
        afAssignmentDuration10 = 255852726,
        /// <summary>
        /// 255852658
        /// </summary>
        afAssignmentDuration2 = 255852658,
        /// <summary>
        /// 255852659
        /// </summary>
        afAssignmentDuration3 = 255852659,
        /// <summary>
        /// 255852720
        /// </summary>
        afAssignmentDuration4 = 255852720,
        /// <summary>
        /// 255852721
        /// </summary>
        afAssignmentDuration5 = 255852721,
        /// <summary>
        /// 255852722
        /// </summary>
        afAssignmentDuration6 = 255852722,
        /// <summary>
        /// 255852723
        /// </summary>
        afAssignmentDuration7 = 255852723,
        /// <summary>
        /// 255852724
        /// </summary>
        afAssignmentDuration8 = 255852724,
        /// <summary>
        /// 255852725
        /// </summary>
        afAssignmentDuration9 = 255852725,
        /// <summary>
        /// 255852925
        /// </summary>
        afAssignmentEnterpriseCost1 = 255852925,
        /// <summary>
        /// 255852934
        /// </summary>
        afAssignmentEnterpriseCost10 = 255852934,
        /// <summary>
        /// 255852926
        /// </summary>
        afAssignmentEnterpriseCost2 = 255852926,
        /// <summary>
        /// 255852927
        /// </summary>
        afAssignmentEnterpriseCost3 = 255852927,
        /// <summary>
        /// 255852928
        /// </summary>
        afAssignmentEnterpriseCost4 = 255852928,
        /// <summary>
        /// 255852929
        /// </summary>
        afAssignmentEnterpriseCost5 = 255852929,
        /// <summary>
        /// 255852930
        /// </summary>
        afAssignmentEnterpriseCost6 = 255852930,
        /// <summary>
        /// 255852931
        /// </summary>
        afAssignmentEnterpriseCost7 = 255852931,
        /// <summary>
        /// 255852932
        /// </summary>
        afAssignmentEnterpriseCost8 = 255852932,
        /// <summary>
        /// 255852933
        /// </summary>
        afAssignmentEnterpriseCost9 = 255852933,
        /// <summary>
        /// 255852935
        /// </summary>
        afAssignmentEnterpriseDate1 = 255852935,
        /// <summary>
        /// 255852944
        /// </summary>
        afAssignmentEnterpriseDate10 = 255852944,
        /// <summary>
        /// 255852945
        /// </summary>
        afAssignmentEnterpriseDate11 = 255852945,
        /// <summary>
        /// 255852946
        /// </summary>
        afAssignmentEnterpriseDate12 = 255852946,
        /// <summary>
        /// 255852947
        /// </summary>
        afAssignmentEnterpriseDate13 = 255852947,
        /// <summary>
        /// 255852948
        /// </summary>
        afAssignmentEnterpriseDate14 = 255852948,
        /// <summary>
        /// 255852949
        /// </summary>
        afAssignmentEnterpriseDate15 = 255852949,
        /// <summary>
        /// 255852950
        /// </summary>
        afAssignmentEnterpriseDate16 = 255852950,
        /// <summary>
        /// 255852951
        /// </summary>
        afAssignmentEnterpriseDate17 = 255852951,
        /// <summary>
        /// 255852952
        /// </summary>
        afAssignmentEnterpriseDate18 = 255852952,
        /// <summary>
        /// 255852953
        /// </summary>
        afAssignmentEnterpriseDate19 = 255852953,
        /// <summary>
        /// 255852936
        /// </summary>
        afAssignmentEnterpriseDate2 = 255852936,
        /// <summary>
        /// 255852954
        /// </summary>
        afAssignmentEnterpriseDate20 = 255852954,
        /// <summary>
        /// 255852955
        /// </summary>
        afAssignmentEnterpriseDate21 = 255852955,
        /// <summary>
        /// 255852956
        /// </summary>
        afAssignmentEnterpriseDate22 = 255852956,
        /// <summary>
        /// 255852957
        /// </summary>
        afAssignmentEnterpriseDate23 = 255852957,
        /// <summary>
        /// 255852958
        /// </summary>
        afAssignmentEnterpriseDate24 = 255852958,
        /// <summary>
        /// 255852959
        /// </summary>
        afAssignmentEnterpriseDate25 = 255852959,
        /// <summary>
        /// 255852960
        /// </summary>
        afAssignmentEnterpriseDate26 = 255852960,
        /// <summary>
        /// 255852961
        /// </summary>
        afAssignmentEnterpriseDate27 = 255852961,
        /// <summary>
        /// 255852962
        /// </summary>
        afAssignmentEnterpriseDate28 = 255852962,
        /// <summary>
        /// 255852963
        /// </summary>
        afAssignmentEnterpriseDate29 = 255852963,
        /// <summary>
        /// 255852937
        /// </summary>
        afAssignmentEnterpriseDate3 = 255852937,
        /// <summary>
        /// 255852964
        /// </summary>
        afAssignmentEnterpriseDate30 = 255852964,
        /// <summary>
        /// 255852938
        /// </summary>
        afAssignmentEnterpriseDate4 = 255852938,
        /// <summary>
        /// 255852939
        /// </summary>
        afAssignmentEnterpriseDate5 = 255852939,
        /// <summary>
        /// 255852940
        /// </summary>
        afAssignmentEnterpriseDate6 = 255852940,
        /// <summary>
        /// 255852941
        /// </summary>
        afAssignmentEnterpriseDate7 = 255852941,
        /// <summary>
        /// 255852942
        /// </summary>
        afAssignmentEnterpriseDate8 = 255852942,
        /// <summary>
        /// 255852943
        /// </summary>
        afAssignmentEnterpriseDate9 = 255852943,
        /// <summary>
        /// 255852965
        /// </summary>
        afAssignmentEnterpriseDuration1 = 255852965,
        /// <summary>
        /// 255852974
        /// </summary>
        afAssignmentEnterpriseDuration10 = 255852974,
        /// <summary>
        /// 255852966
        /// </summary>
        afAssignmentEnterpriseDuration2 = 255852966,
        /// <summary>
        /// 255852967
        /// </summary>
        afAssignmentEnterpriseDuration3 = 255852967,
        /// <summary>
        /// 255852968
        /// </summary>
        afAssignmentEnterpriseDuration4 = 255852968,
        /// <summary>
        /// 255852969
        /// </summary>
        afAssignmentEnterpriseDuration5 = 255852969,
        /// <summary>
        /// 255852970
        /// </summary>
        afAssignmentEnterpriseDuration6 = 255852970,
        /// <summary>
        /// 255852971
        /// </summary>
        afAssignmentEnterpriseDuration7 = 255852971,
        /// <summary>
        /// 255852972
        /// </summary>
        afAssignmentEnterpriseDuration8 = 255852972,
        /// <summary>
        /// 255852973
        /// </summary>
        afAssignmentEnterpriseDuration9 = 255852973,
        /// <summary>
        /// 255852985
        /// </summary>
        afAssignmentEnterpriseFlag1 = 255852985,
        /// <summary>
        /// 255852994
        /// </summary>
        afAssignmentEnterpriseFlag10 = 255852994,
        /// <summary>
        /// 255852995
        /// </summary>
        afAssignmentEnterpriseFlag11 = 255852995,
        /// <summary>
        /// 255852996
        /// </summary>
        afAssignmentEnterpriseFlag12 = 255852996,
        /// <summary>
        /// 255852997
        /// </summary>
        afAssignmentEnterpriseFlag13 = 255852997,
        /// <summary>
        /// 255852998
        /// </summary>
        afAssignmentEnterpriseFlag14 = 255852998,
        /// <summary>
        /// 255852999
        /// </summary>
        afAssignmentEnterpriseFlag15 = 255852999,
        /// <summary>
        /// 255853000
        /// </summary>
        afAssignmentEnterpriseFlag16 = 255853000,
        /// <summary>
        /// 255853001
        /// </summary>
        afAssignmentEnterpriseFlag17 = 255853001,
        /// <summary>
        /// 255853002
        /// </summary>
        afAssignmentEnterpriseFlag18 = 255853002,
        /// <summary>
        /// 255853003
        /// </summary>
        afAssignmentEnterpriseFlag19 = 255853003,
        /// <summary>
        /// 255852986
        /// </summary>
        afAssignmentEnterpriseFlag2 = 255852986,
        /// <summary>
        /// 255853004
        /// </summary>
        afAssignmentEnterpriseFlag20 = 255853004,
        /// <summary>
        /// 255852987
        /// </summary>
        afAssignmentEnterpriseFlag3 = 255852987,
        /// <summary>
        /// 255852988
        /// </summary>
        afAssignmentEnterpriseFlag4 = 255852988,
        /// <summary>
        /// 255852989
        /// </summary>
        afAssignmentEnterpriseFlag5 = 255852989,
        /// <summary>
        /// 255852990
        /// </summary>
        afAssignmentEnterpriseFlag6 = 255852990,
        /// <summary>
        /// 255852991
        /// </summary>
        afAssignmentEnterpriseFlag7 = 255852991,
        /// <summary>
        /// 255852992
        /// </summary>
        afAssignmentEnterpriseFlag8 = 255852992,
        /// <summary>
        /// 255852993
        /// </summary>
        afAssignmentEnterpriseFlag9 = 255852993,
        /// <summary>
        /// 255853005
        /// </summary>
        afAssignmentEnterpriseNumber1 = 255853005,
        /// <summary>
        /// 255853014
        /// </summary>
        afAssignmentEnterpriseNumber10 = 255853014,
        /// <summary>
        /// 255853015
        /// </summary>
        afAssignmentEnterpriseNumber11 = 255853015,
        /// <summary>
        /// 255853016
        /// </summary>
        afAssignmentEnterpriseNumber12 = 255853016,
        /// <summary>
        /// 255853017
        /// </summary>
        afAssignmentEnterpriseNumber13 = 255853017,
        /// <summary>
        /// 255853018
        /// </summary>
        afAssignmentEnterpriseNumber14 = 255853018,
        /// <summary>
        /// 255853019
        /// </summary>
        afAssignmentEnterpriseNumber15 = 255853019,
        /// <summary>
        /// 255853020
        /// </summary>
        afAssignmentEnterpriseNumber16 = 255853020,
        /// <summary>
        /// 255853021
        /// </summary>
        afAssignmentEnterpriseNumber17 = 255853021,
        /// <summary>
        /// 255853022
        /// </summary>
        afAssignmentEnterpriseNumber18 = 255853022,
        /// <summary>
        /// 255853023
        /// </summary>
        afAssignmentEnterpriseNumber19 = 255853023,
        /// <summary>
        /// 255853006
        /// </summary>
        afAssignmentEnterpriseNumber2 = 255853006,
        /// <summary>
        /// 255853024
        /// </summary>
        afAssignmentEnterpriseNumber20 = 255853024,
        /// <summary>
        /// 255853025
        /// </summary>
        afAssignmentEnterpriseNumber21 = 255853025,
        /// <summary>
        /// 255853026
        /// </summary>
        afAssignmentEnterpriseNumber22 = 255853026,
        /// <summary>
        /// 255853027
        /// </summary>
        afAssignmentEnterpriseNumber23 = 255853027,
        /// <summary>
        /// 255853028
        /// </summary>
        afAssignmentEnterpriseNumber24 = 255853028,
        /// <summary>
        /// 255853029
        /// </summary>
        afAssignmentEnterpriseNumber25 = 255853029,
        /// <summary>
        /// 255853030
        /// </summary>
        afAssignmentEnterpriseNumber26 = 255853030,
        /// <summary>
        /// 255853031
        /// </summary>
        afAssignmentEnterpriseNumber27 = 255853031,
        /// <summary>
        /// 255853032
        /// </summary>
        afAssignmentEnterpriseNumber28 = 255853032,
        /// <summary>
        /// 255853033
        /// </summary>
        afAssignmentEnterpriseNumber29 = 255853033,
        /// <summary>
        /// 255853007
        /// </summary>
        afAssignmentEnterpriseNumber3 = 255853007,
        /// <summary>
        /// 255853034
        /// </summary>
        afAssignmentEnterpriseNumber30 = 255853034,
        /// <summary>
        /// 255853035
        /// </summary>
        afAssignmentEnterpriseNumber31 = 255853035,
        /// <summary>
        /// 255853036
        /// </summary>
        afAssignmentEnterpriseNumber32 = 255853036,
        /// <summary>
        /// 255853037
        /// </summary>
        afAssignmentEnterpriseNumber33 = 255853037,
        /// <summary>
        /// 255853038
        /// </summary>
        afAssignmentEnterpriseNumber34 = 255853038,
        /// <summary>
        /// 255853039
        /// </summary>
        afAssignmentEnterpriseNumber35 = 255853039,
        /// <summary>
        /// 255853040
        /// </summary>
        afAssignmentEnterpriseNumber36 = 255853040,
        /// <summary>
        /// 255853041
        /// </summary>
        afAssignmentEnterpriseNumber37 = 255853041,
        /// <summary>
        /// 255853042
        /// </summary>
        afAssignmentEnterpriseNumber38 = 255853042,
        /// <summary>
        /// 255853043
        /// </summary>
        afAssignmentEnterpriseNumber39 = 255853043,
        /// <summary>
        /// 255853008
        /// </summary>
        afAssignmentEnterpriseNumber4 = 255853008,
        /// <summary>
        /// 255853044
        /// </summary>
        afAssignmentEnterpriseNumber40 = 255853044,
        /// <summary>
        /// 255853009
        /// </summary>
        afAssignmentEnterpriseNumber5 = 255853009,
        /// <summary>
        /// 255853010
        /// </summary>
        afAssignmentEnterpriseNumber6 = 255853010,
        /// <summary>
        /// 255853011
        /// </summary>
        afAssignmentEnterpriseNumber7 = 255853011,
        /// <summary>
        /// 255853012
        /// </summary>
        afAssignmentEnterpriseNumber8 = 255853012,
        /// <summary>
        /// 255853013
        /// </summary>
        afAssignmentEnterpriseNumber9 = 255853013,
        /// <summary>
        /// 255853154
        /// </summary>
        afAssignmentEnterpriseResourceMultiValue20 = 255853154,
        /// <summary>
        /// 255853156
        /// </summary>
        afAssignmentEnterpriseResourceMultiValue21 = 255853156,
        /// <summary>
        /// 255853158
        /// </summary>
        afAssignmentEnterpriseResourceMultiValue22 = 255853158,
        /// <summary>
        /// 255853160
        /// </summary>
        afAssignmentEnterpriseResourceMultiValue23 = 255853160,
        /// <summary>
        /// 255853162
        /// </summary>
        afAssignmentEnterpriseResourceMultiValue24 = 255853162,
        /// <summary>
        /// 255853164
        /// </summary>
        afAssignmentEnterpriseResourceMultiValue25 = 255853164,
        /// <summary>
        /// 255853166
        /// </summary>
        afAssignmentEnterpriseResourceMultiValue26 = 255853166,
        /// <summary>
        /// 255853168
        /// </summary>
        afAssignmentEnterpriseResourceMultiValue27 = 255853168,
        /// <summary>
        /// 255853170
        /// </summary>
        afAssignmentEnterpriseResourceMultiValue28 = 255853170,
        /// <summary>
        /// 255853172
        /// </summary>
        afAssignmentEnterpriseResourceMultiValue29 = 255853172,
        /// <summary>
        /// 255853089
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode1 = 255853089,
        /// <summary>
        /// 255853098
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode10 = 255853098,
        /// <summary>
        /// 255853099
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode11 = 255853099,
        /// <summary>
        /// 255853100
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode12 = 255853100,
        /// <summary>
        /// 255853101
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode13 = 255853101,
        /// <summary>
        /// 255853102
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode14 = 255853102,
        /// <summary>
        /// 255853103
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode15 = 255853103,
        /// <summary>
        /// 255853104
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode16 = 255853104,
        /// <summary>
        /// 255853105
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode17 = 255853105,
        /// <summary>
        /// 255853106
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode18 = 255853106,
        /// <summary>
        /// 255853107
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode19 = 255853107,
        /// <summary>
        /// 255853090
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode2 = 255853090,
        /// <summary>
        /// 255853108
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode20 = 255853108,
        /// <summary>
        /// 255853109
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode21 = 255853109,
        /// <summary>
        /// 255853110
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode22 = 255853110,
        /// <summary>
        /// 255853111
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode23 = 255853111,
        /// <summary>
        /// 255853112
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode24 = 255853112,
        /// <summary>
        /// 255853113
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode25 = 255853113,
        /// <summary>
        /// 255853114
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode26 = 255853114,
        /// <summary>
        /// 255853115
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode27 = 255853115,
        /// <summary>
        /// 255853116
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode28 = 255853116,
        /// <summary>
        /// 255853117
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode29 = 255853117,
        /// <summary>
        /// 255853091
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode3 = 255853091,
        /// <summary>
        /// 255853092
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode4 = 255853092,
        /// <summary>
        /// 255853093
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode5 = 255853093,
        /// <summary>
        /// 255853094
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode6 = 255853094,
        /// <summary>
        /// 255853095
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode7 = 255853095,
        /// <summary>
        /// 255853096
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode8 = 255853096,
        /// <summary>
        /// 255853097
        /// </summary>
        afAssignmentEnterpriseResourceOutlineCode9 = 255853097,
        /// <summary>
        /// 255853118
        /// </summary>
        afAssignmentEnterpriseResourceRBS = 255853118,
        /// <summary>
        /// 255853151
        /// </summary>
        afAssignmentEnterpriseTeamMember = 255853151,
        /// <summary>
        /// 255853045
        /// </summary>
        afAssignmentEnterpriseText1 = 255853045,
        /// <summary>
        /// 255853054
        /// </summary>
        afAssignmentEnterpriseText10 = 255853054,
        /// <summary>
        /// 255853055
        /// </summary>
        afAssignmentEnterpriseText11 = 255853055,
        /// <summary>
        /// 255853056
        /// </summary>
        afAssignmentEnterpriseText12 = 255853056,
        /// <summary>
        /// 255853057
        /// </summary>
        afAssignmentEnterpriseText13 = 255853057,
        /// <summary>
        /// 255853058
        /// </summary>
        afAssignmentEnterpriseText14 = 255853058,
        /// <summary>
        /// 255853059
        /// </summary>
        afAssignmentEnterpriseText15 = 255853059,
        /// <summary>
        /// 255853060
        /// </summary>
        afAssignmentEnterpriseText16 = 255853060,
        /// <summary>
        /// 255853061
        /// </summary>
        afAssignmentEnterpriseText17 = 255853061,
        /// <summary>
        /// 255853062
        /// </summary>
        afAssignmentEnterpriseText18 = 255853062,
        /// <summary>
        /// 255853063
        /// </summary>
        afAssignmentEnterpriseText19 = 255853063,
        /// <summary>
        /// 255853046
        /// </summary>
        afAssignmentEnterpriseText2 = 255853046,
        /// <summary>
        /// 255853064
        /// </summary>
        afAssignmentEnterpriseText20 = 255853064,
        /// <summary>
        /// 255853065
        /// </summary>
        afAssignmentEnterpriseText21 = 255853065,
        /// <summary>
        /// 255853066
        /// </summary>
        afAssignmentEnterpriseText22 = 255853066,
        /// <summary>
        /// 255853067
        /// </summary>
        afAssignmentEnterpriseText23 = 255853067,
        /// <summary>
        /// 255853068
        /// </summary>
        afAssignmentEnterpriseText24 = 255853068,
        /// <summary>
        /// 255853069
        /// </summary>
        afAssignmentEnterpriseText25 = 255853069,
        /// <summary>
        /// 255853070
        /// </summary>
        afAssignmentEnterpriseText26 = 255853070,
        /// <summary>
        /// 255853071
        /// </summary>
        afAssignmentEnterpriseText27 = 255853071,
        /// <summary>
        /// 255853072
        /// </summary>
        afAssignmentEnterpriseText28 = 255853072,
        /// <summary>
        /// 255853073
        /// </summary>
        afAssignmentEnterpriseText29 = 255853073,
        /// <summary>
        /// 255853047
        /// </summary>
        afAssignmentEnterpriseText3 = 255853047,
        /// <summary>
        /// 255853074
        /// </summary>
        afAssignmentEnterpriseText30 = 255853074,
        /// <summary>
        /// 255853075
        /// </summary>
        afAssignmentEnterpriseText31 = 255853075,
        /// <summary>
        /// 255853076
        /// </summary>
        afAssignmentEnterpriseText32 = 255853076,
        /// <summary>
        /// 255853077
        /// </summary>
        afAssignmentEnterpriseText33 = 255853077,
        /// <summary>
        /// 255853078
        /// </summary>
        afAssignmentEnterpriseText34 = 255853078,
        /// <summary>
        /// 255853079
        /// </summary>
        afAssignmentEnterpriseText35 = 255853079,
        /// <summary>
        /// 255853080
        /// </summary>
        afAssignmentEnterpriseText36 = 255853080,
        /// <summary>
        /// 255853081
        /// </summary>
        afAssignmentEnterpriseText37 = 255853081,
        /// <summary>
        /// 255853082
        /// </summary>
        afAssignmentEnterpriseText38 = 255853082,
        /// <summary>
        /// 255853083
        /// </summary>
        afAssignmentEnterpriseText39 = 255853083,
        /// <summary>
        /// 255853048
        /// </summary>
        afAssignmentEnterpriseText4 = 255853048,
        /// <summary>
        /// 255853084
        /// </summary>
        afAssignmentEnterpriseText40 = 255853084,
        /// <summary>
        /// 255853049
        /// </summary>
        afAssignmentEnterpriseText5 = 255853049,
        /// <summary>
        /// 255853050
        /// </summary>
        afAssignmentEnterpriseText6 = 255853050,
        /// <summary>
        /// 255853051
        /// </summary>
        afAssignmentEnterpriseText7 = 255853051,
        /// <summary>
        /// 255853052
        /// </summary>
        afAssignmentEnterpriseText8 = 255853052,
        /// <summary>
        /// 255853053
        /// </summary>
        afAssignmentEnterpriseText9 = 255853053,
        /// <summary>
        /// 255852565
        /// </summary>
        afAssignmentFinish = 255852565,
        /// <summary>
        /// 255852647
        /// </summary>
        afAssignmentFinish1 = 255852647,
        /// <summary>
        /// 255852731
        /// </summary>
        afAssignmentFinish10 = 255852731,
        /// <summary>
        /// 255852648
        /// </summary>
        afAssignmentFinish2 = 255852648,
        /// <summary>
        /// 255852649
        /// </summary>
        afAssignmentFinish3 = 255852649,
        /// <summary>
        /// 255852650
        /// </summary>
        afAssignmentFinish4 = 255852650,
        /// <summary>
        /// 255852651
        /// </summary>
        afAssignmentFinish5 = 255852651,
        /// <summary>
        /// 255852727
        /// </summary>
        afAssignmentFinish6 = 255852727,
        /// <summary>
        /// 255852728
        /// </summary>
        afAssignmentFinish7 = 255852728,
        /// <summary>
        /// 255852729
        /// </summary>
        afAssignmentFinish8 = 255852729,
        /// <summary>
        /// 255852730
        /// </summary>
        afAssignmentFinish9 = 255852730,
        /// <summary>
        /// 255852807
        /// </summary>
        afAssignmentFinishVariance = 255852807,
        /// <summary>
        /// 255852819
        /// </summary>
        afAssignmentFixedMaterialAssignment = 255852819,
        /// <summary>
        /// 255852667
        /// </summary>
        afAssignmentFlag1 = 255852667,
        /// <summary>
        /// 255852666
        /// </summary>
        afAssignmentFlag10 = 255852666,
        /// <summary>
        /// 255852732
        /// </summary>
        afAssignmentFlag11 = 255852732,
        /// <summary>
        /// 255852733
        /// </summary>
        afAssignmentFlag12 = 255852733,
        /// <summary>
        /// 255852734
        /// </summary>
        afAssignmentFlag13 = 255852734,
        /// <summary>
        /// 255852735
        /// </summary>
        afAssignmentFlag14 = 255852735,
        /// <summary>
        /// 255852736
        /// </summary>
        afAssignmentFlag15 = 255852736,
        /// <summary>
        /// 255852737
        /// </summary>
        afAssignmentFlag16 = 255852737,
        /// <summary>
        /// 255852738
        /// </summary>
        afAssignmentFlag17 = 255852738,
        /// <summary>
        /// 255852739
        /// </summary>
        afAssignmentFlag18 = 255852739,
        /// <summary>
        /// 255852740
        /// </summary>
        afAssignmentFlag19 = 255852740,
        /// <summary>
        /// 255852668
        /// </summary>
        afAssignmentFlag2 = 255852668,
        /// <summary>
        /// 255852741
        /// </summary>
        afAssignmentFlag20 = 255852741,
        /// <summary>
        /// 255852669
        /// </summary>
        afAssignmentFlag3 = 255852669,
        /// <summary>
        /// 255852670
        /// </summary>
        afAssignmentFlag4 = 255852670,
        /// <summary>
        /// 255852671
        /// </summary>
        afAssignmentFlag5 = 255852671,
        /// <summary>
        /// 255852672
        /// </summary>
        afAssignmentFlag6 = 255852672,
        /// <summary>
        /// 255852673
        /// </summary>
        afAssignmentFlag7 = 255852673,
        /// <summary>
        /// 255852674
        /// </summary>
        afAssignmentFlag8 = 255852674,
        /// <summary>
        /// 255852675
        /// </summary>
        afAssignmentFlag9 = 255852675,
        /// <summary>
        /// 255852696
        /// </summary>
        afAssignmentHyperlink = 255852696,
        /// <summary>
        /// 255852697
        /// </summary>
        afAssignmentHyperlinkAddress = 255852697,
        /// <summary>
        /// 255852699
        /// </summary>
        afAssignmentHyperlinkHREF = 255852699,
        /// <summary>
        /// 255852823
        /// </summary>
        afAssignmentHyperlinkScreenTip = 255852823,
        /// <summary>
        /// 255852698
        /// </summary>
        afAssignmentHyperlinkSubAddress = 255852698,
        /// <summary>
        /// 255852790
        /// </summary>
        afAssignmentIndex = 255852790,
        /// <summary>
        /// 255852689
        /// </summary>
        afAssignmentLevelingDelay = 255852689,
        /// <summary>
        /// 255852676
        /// </summary>
        afAssignmentLinkedFields = 255852676,
        /// <summary>
        /// 255852615
        /// </summary>
        afAssignmentNotes = 255852615,
        /// <summary>
        /// 255852652
        /// </summary>
        afAssignmentNumber1 = 255852652,
        /// <summary>
        /// 255852746
        /// </summary>
        afAssignmentNumber10 = 255852746,
        /// <summary>
        /// 255852747
        /// </summary>
        afAssignmentNumber11 = 255852747,
        /// <summary>
        /// 255852748
        /// </summary>
        afAssignmentNumber12 = 255852748,
        /// <summary>
        /// 255852749
        /// </summary>
        afAssignmentNumber13 = 255852749,
        /// <summary>
        /// 255852750
        /// </summary>
        afAssignmentNumber14 = 255852750,
        /// <summary>
        /// 255852751
        /// </summary>
        afAssignmentNumber15 = 255852751,
        /// <summary>
        /// 255852752
        /// </summary>
        afAssignmentNumber16 = 255852752,
        /// <summary>
        /// 255852753
        /// </summary>
        afAssignmentNumber17 = 255852753,
        /// <summary>
        /// 255852754
        /// </summary>
        afAssignmentNumber18 = 255852754,
        /// <summary>
        /// 255852755
        /// </summary>
        afAssignmentNumber19 = 255852755,
        /// <summary>
        /// 255852653
        /// </summary>
        afAssignmentNumber2 = 255852653,
        /// <summary>
        /// 255852756
        /// </summary>
        afAssignmentNumber20 = 255852756,
        /// <summary>
        /// 255852654
        /// </summary>
        afAssignmentNumber3 = 255852654,
        /// <summary>
        /// 255852655
        /// </summary>
        afAssignmentNumber4 = 255852655,
        /// <summary>
        /// 255852656
        /// </summary>
        afAssignmentNumber5 = 255852656,
        /// <summary>
        /// 255852742
        /// </summary>
        afAssignmentNumber6 = 255852742,
        /// <summary>
        /// 255852743
        /// </summary>
        afAssignmentNumber7 = 255852743,
        /// <summary>
        /// 255852744
        /// </summary>
        afAssignmentNumber8 = 255852744,
        /// <summary>
        /// 255852745
        /// </summary>
        afAssignmentNumber9 = 255852745,
        /// <summary>
        /// 255852679
        /// </summary>
        afAssignmentOverallocated = 255852679,
        /// <summary>
        /// 255852571
        /// </summary>
        afAssignmentOvertimeCost = 255852571,
        /// <summary>
        /// 255852553
        /// </summary>
        afAssignmentOvertimeWork = 255852553,
        /// <summary>
        /// 255852563
        /// </summary>
        afAssignmentPeak = 255852563,
        /// <summary>
        /// 255852587
        /// </summary>
        afAssignmentPercentWorkComplete = 255852587,
        /// <summary>
        /// 255852588
        /// </summary>
        afAssignmentProject = 255852588,
        /// <summary>
        /// 255852555
        /// </summary>
        afAssignmentRegularWork = 255852555,
        /// <summary>
        /// 255852573
        /// </summary>
        afAssignmentRemainingCost = 255852573,
        /// <summary>
        /// 255852575
        /// </summary>
        afAssignmentRemainingOvertimeCost = 255852575,
        /// <summary>
        /// 255852558
        /// </summary>
        afAssignmentRemainingOvertimeWork = 255852558,
        /// <summary>
        /// 255852556
        /// </summary>
        afAssignmentRemainingWork = 255852556,
        /// <summary>
        /// 255852548
        /// </summary>
        afAssignmentResourceID = 255852548,
        /// <summary>
        /// 255852550
        /// </summary>
        afAssignmentResourceName = 255852550,
        /// <summary>
        /// 255853149
        /// </summary>
        afAssignmentResourceRequestType = 255853149,
        /// <summary>
        /// 255852820
        /// </summary>
        afAssignmentResourceType = 255852820,
        /// <summary>
        /// 255852546
        /// </summary>
        afAssignmentResourceUniqueID = 255852546,
        /// <summary>
        /// 255852617
        /// </summary>
        afAssignmentResponsePending = 255852617,
        /// <summary>
        /// 255852564
        /// </summary>
        afAssignmentStart = 255852564,
        /// <summary>
        /// 255852642
        /// </summary>
        afAssignmentStart1 = 255852642,
        /// <summary>
        /// 255852761
        /// </summary>
        afAssignmentStart10 = 255852761,
        /// <summary>
        /// 255852643
        /// </summary>
        afAssignmentStart2 = 255852643,
        /// <summary>
        /// 255852644
        /// </summary>
        afAssignmentStart3 = 255852644,
        /// <summary>
        /// 255852645
        /// </summary>
        afAssignmentStart4 = 255852645,
        /// <summary>
        /// 255852646
        /// </summary>
        afAssignmentStart5 = 255852646,
        /// <summary>
        /// 255852757
        /// </summary>
        afAssignmentStart6 = 255852757,
        /// <summary>
        /// 255852758
        /// </summary>
        afAssignmentStart7 = 255852758,
        /// <summary>
        /// 255852759
        /// </summary>
        afAssignmentStart8 = 255852759,
        /// <summary>
        /// 255852760
        /// </summary>
        afAssignmentStart9 = 255852760,
        /// <summary>
        /// 255852806
        /// </summary>
        afAssignmentStartVariance = 255852806,
        /// <summary>
        /// 255852581
        /// </summary>
        afAssignmentSV = 255852581,
        /// <summary>
        /// 255852547
        /// </summary>
        afAssignmentTaskID = 255852547,
        /// <summary>
        /// 255852549
        /// </summary>
        afAssignmentTaskName = 255852549,
        /// <summary>
        /// 255852923
        /// </summary>
        afAssignmentTaskOutlineNumber = 255852923,
        /// <summary>
        /// 255852686
        /// </summary>
        afAssignmentTaskSummaryName = 255852686,
        /// <summary>
        /// 255852545
        /// </summary>
        afAssignmentTaskUniqueID = 255852545,
        /// <summary>
        /// 255852619
        /// </summary>
        afAssignmentTeamStatusPending = 255852619,
        /// <summary>
        /// 255852632
        /// </summary>
        afAssignmentText1 = 255852632,
        /// <summary>
        /// 255852641
        /// </summary>
        afAssignmentText10 = 255852641,
        /// <summary>
        /// 255852762
        /// </summary>
        afAssignmentText11 = 255852762,
        /// <summary>
        /// 255852763
        /// </summary>
        afAssignmentText12 = 255852763,
        /// <summary>
        /// 255852764
        /// </summary>
        afAssignmentText13 = 255852764,
        /// <summary>
        /// 255852765
        /// </summary>
        afAssignmentText14 = 255852765,
        /// <summary>
        /// 255852766
        /// </summary>
        afAssignmentText15 = 255852766,
        /// <summary>
        /// 255852767
        /// </summary>
        afAssignmentText16 = 255852767,
        /// <summary>
        /// 255852768
        /// </summary>
        afAssignmentText17 = 255852768,
        /// <summary>
        /// 255852769
        /// </summary>
        afAssignmentText18 = 255852769,
        /// <summary>
        /// 255852770
        /// </summary>
        afAssignmentText19 = 255852770,
        /// <summary>
        /// 255852633
        /// </summary>
        afAssignmentText2 = 255852633,
        /// <summary>
        /// 255852771
        /// </summary>
        afAssignmentText20 = 255852771,
        /// <summary>
        /// 255852772
        /// </summary>
        afAssignmentText21 = 255852772,
        /// <summary>
        /// 255852773
        /// </summary>
        afAssignmentText22 = 255852773,
        /// <summary>
        /// 255852774
        /// </summary>
        afAssignmentText23 = 255852774,
        /// <summary>
        /// 255852775
        /// </summary>
        afAssignmentText24 = 255852775,
        /// <summary>
        /// 255852776
        /// </summary>
        afAssignmentText25 = 255852776,
        /// <summary>
        /// 255852777
        /// </summary>
        afAssignmentText26 = 255852777,
        /// <summary>
        /// 255852778
        /// </summary>
        afAssignmentText27 = 255852778,
        /// <summary>
        /// 255852779
        /// </summary>
        afAssignmentText28 = 255852779,
        /// <summary>
        /// 255852780
        /// </summary>
        afAssignmentText29 = 255852780,
        /// <summary>
        /// 255852634
        /// </summary>
        afAssignmentText3 = 255852634,
        /// <summary>
        /// 255852781
        /// </summary>
        afAssignmentText30 = 255852781,
        /// <summary>
        /// 255852635
        /// </summary>
        afAssignmentText4 = 255852635,
        /// <summary>
        /// 255852636
        /// </summary>
        afAssignmentText5 = 255852636,
        /// <summary>
        /// 255852637
        /// </summary>
        afAssignmentText6 = 255852637,
        /// <summary>
        /// 255852638
        /// </summary>
        afAssignmentText7 = 255852638,
        /// <summary>
        /// 255852639
        /// </summary>
        afAssignmentText8 = 255852639,
        /// <summary>
        /// 255852640
        /// </summary>
        afAssignmentText9 = 255852640,
        /// <summary>
        /// 255852544
        /// </summary>
        afAssignmentUniqueID = 255852544,
        /// <summary>
        /// 255852618
        /// </summary>
        afAssignmentUpdateNeeded = 255852618,
        /// <summary>
        /// 255852815
        /// </summary>
        afAssignmentVAC = 255852815,
        /// <summary>
        /// 255852552
        /// </summary>
        afAssignmentWork = 255852552,
        /// <summary>
        /// 255852583
        /// </summary>
        afAssignmentWorkContour = 255852583,
        /// <summary>
        /// 255852792
        /// </summary>
        afAssignmentWorkVariance = 255852792
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Specifies the macros stored in the Normal.dot file for Microsoft Word.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXAutoMacros
    {
        /// <summary>
        /// Macro is run when Microsoft Word closes 
        /// </summary>
        amAutoClose = 3,
        /// <summary>
        /// Macro is run when Microsoft Word starts 
        /// </summary>
        amAutoExec = 0,
        /// <summary>
        /// Macro is run after Word exits and the document closes 
        /// </summary>
        amAutoExit = 4,
        /// <summary>
        /// Macro is run when a new document is based on the Normal template 
        /// </summary>
        amAutoNew = 1,
        /// <summary>
        /// Macro is run when a document is opened based on the Normal template 
        /// </summary>
        amAutoOpen = 2
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Specifies the visual style of the tasks shown in the backstage view. These values can be combined with a bitwise OR.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.Flags]
    public enum ADXBackstageAllowedTaskSizes
    {
        /// <summary>
        /// No size allowed; the AllowedTaskSizes setter ignores it.
        /// </summary>
        None = 0,
        /// <summary>
        /// Task shows only an image. 
        /// </summary>
        Small = 0x0001,
        /// <summary>
        /// Task shows an image and two rows of text.
        /// </summary>
        Medium = 0x0002,
        /// <summary>
        /// Task shows an image and three rows of text.
        /// </summary>
        Large = 0x0004
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Specifies whether the children of a control should be layed out horizontally or vertically.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXBackstageChildrenAlignmentStyle
    {
        /// <summary>
        /// Children of the control are layed out horizontally. 
        /// </summary>
        Horizontal = 0,
        /// <summary>
        /// Children of the control are layed out vertically.
        /// </summary>
        Vertical = 1
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Specifies where to align the child content in a TaskContainer.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXBackstageContentAlignmentStyle
    {
        /// <summary>
        /// Aligns the child content with the top-left corner of the control. 
        /// </summary>
        TopLeft = 0,
        /// <summary>
        /// Aligns the child content with the top-center of the control. 
        /// </summary>
        TopCenter = 1,
        /// <summary>
        /// Aligns the child content with the top-right corner of the control. 
        /// </summary>
        TopRight = 2,
        /// <summary>
        /// Aligns the child content with the left-center of the control. 
        /// </summary>
        MiddleLeft = 3,
        /// <summary>
        /// Aligns the child content with the center of the control. 
        /// </summary>
        MiddleCenter = 4,
        /// <summary>
        /// Aligns the child content with the right-center of the control. 
        /// </summary>
        MiddleRight = 5,
        /// <summary>
        /// Aligns the child content with the bottom-left corner of the control. 
        /// </summary>
        BottomLeft = 6,
        /// <summary>
        /// Aligns the child content with the bottom-center of the control. 
        /// </summary>
        BottomCenter = 7,
        /// <summary>
        /// Aligns the child content with the bottom-right corner of the control. 
        /// </summary>
        BottomRight = 8
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Specifies the way the control expands if it is taller or narrower than the space available for its children.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXBackstageControlExpandStyle
    {
        /// <summary>
        /// Order that the control's children are layed out horizontally. 
        /// </summary>
        Horizontal = 0,
        /// <summary>
        /// Order that the control's children are layed out vertically. 
        /// </summary>
        Vertical = 1,
        /// <summary>
        /// The control expands both horizontally and vertically. 
        /// </summary>
        Both = 2,
        /// <summary>
        /// The control does not expand. 
        /// </summary>
        Neither = 3
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Known values for ADXBackstageGroup.GroupStyle. Custom values are also accepted.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXBackstageGroupButtonStyle
    {
        /// <summary>
        /// Creates a button with a border. 
        /// </summary>
        Normal = 0,
        /// <summary>
        /// Creates a button with no border and a hover effect.
        /// </summary>
        Borderless = 1,
        /// <summary>
        /// Creates a normal button with a larger image. 
        /// </summary>
        Large = 2
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Specifies how a group of controls is displayed.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXBackstageGroupStyle
    {
        /// <summary>
        /// Nothing; group is displayed normally. 
        /// </summary>
        Normal = 0,
        /// <summary>
        /// The group is displayed as a warning.
        /// </summary>
        Warning = 1,
        /// <summary>
        /// The group is displayed as an error.
        /// </summary>
        Error = 2
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Fired to notify the Add-in Express Add-in that a backstage control acton has occured.
    /// </summary>
    /// <param name="sender">Object that represents a source that raises an event.</param>
    /// <param name="context">The @Microsoft.Office.Core.IRibbonControl object for the control sending the notification. Can be used to obtain the .Id, .Tag, or .Context.</param>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void ADXBackstage_EventHandler(object sender, object context);
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Specifies indexes into the Baseline collection.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXBaselines
    {
        /// <summary>
        /// Baseline
        /// </summary>
        blBaseline = 0,
        /// <summary>
        /// Baseline1
        /// </summary>
        blBaseline1 = 1,
        /// <summary>
        /// Baseline10
        /// </summary>
        blBaseline10 = 10,
        /// <summary>
        /// Baseline2
        /// </summary>
        blBaseline2 = 2,
        /// <summary>
        /// Baseline3
        /// </summary>
        blBaseline3 = 3,
        /// <summary>
        /// Baseline4
        /// </summary>
        blBaseline4 = 4,
        /// <summary>
        /// Baseline5
        /// </summary>
        blBaseline5 = 5,
        /// <summary>
        /// Baseline6
        /// </summary>
        blBaseline6 = 6,
        /// <summary>
        /// Baseline7
        /// </summary>
        blBaseline7 = 7,
        /// <summary>
        /// Baseline8
        /// </summary>
        blBaseline8 = 8,
        /// <summary>
        /// Baseline9
        /// </summary>
        blBaseline9 = 9
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Specifies the dock position of the custom pane.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXCTPDockPosition
    {
        /// <summary>
        /// The custom pane is docking to the left.
        /// </summary>
        ctpDockPositionLeft = 0,
        /// <summary>
        /// The custom pane is docking to the top.
        /// </summary>
        ctpDockPositionTop = 1,
        /// <summary>
        /// The custom pane is docking to the right.
        /// </summary>
        ctpDockPositionRight = 2,
        /// <summary>
        /// The custom pane is docking to the bottom.
        /// </summary>
        ctpDockPositionBottom = 3,
        /// <summary>
        /// The custom pane is floating. Setting to this value is ignored. 
        /// </summary>
        ctpDockPositionFloating = 4
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Specifies whether you can set the DockPosition property of a custom task pane to a particular position. Setting the DockPosition property to a position other than the one specified by this enumeration overrules.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXCTPDockPositionRestrict
    {
        /// <summary>
        /// No restrictions on setting the dock position.
        /// </summary>
        ctpDockPositionRestrictNone = 0,
        /// <summary>
        /// The custom pane can be docked only in the current position.
        /// </summary>
        ctpDockPositionRestrictNoChange = 1,
        /// <summary>
        /// The custom pane can be docked only in a vertical position.
        /// </summary>
        ctpDockPositionRestrictNoHorizontal = 2,
        /// <summary>
        /// The custom pane can be docked only in a horizontal position.
        /// </summary>
        ctpDockPositionRestrictNoVertical = 3
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Specifies the type of Outlook Windows to which a custom task pane is visible. This enumeration defines a bit field; multiple values may be declared. Supported only for the ADXOlTaskPane class.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.Flags]
    public enum ADXCTPOutlookWindow
    {
        /// <summary>
        /// The custom task pane not visible in a Windows window.
        /// </summary>
        olNone = 0,
        /// <summary>
        /// The custom task pane is visible in an Explorer window.
        /// </summary>
        olExplorers = 0x01,
        /// <summary>
        /// The custom task pane is visible in an Inspector window.
        /// </summary>
        olInspectors = 0x02
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Fires to notify the Add-in Express Add-in that a change has occurred.
    /// </summary>
    /// <param name="sender">Object that represents a source that raises an event.</param>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void ADXChange_EventHandler(object sender);
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Represents actions to notificate the deployment method.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.Flags]
    public enum ADXClickOnceAction
    {
        /// <summary>
        /// The application is being installed.
        /// </summary>
        Install = 0x0001,
        /// <summary>
        /// The application is being uninstalled.
        /// </summary>
        Uninstall = 0x0002,
        /// <summary>
        /// Indicate whether a previous version of the application is installed on the client computer. The application uses this property during installation to determine whether to install a completely new copy of the application or to perform an upgrade. A return value of true indicates that you should perform an upgrade. A return value of false indicates that this is the first installation of the application on this computer. 
        /// </summary>
        PreviousVersion = 0x0004,
        /// <summary>
        /// The application is being updated. This value may also be equal to Install if, for example, a previous version is detected.
        /// </summary>
        Update = 0x0008,
        /// <summary>
        /// The application is being registered.
        /// </summary>
        Register = 0x0010,
        /// <summary>
        /// The application is being unregistered.
        /// </summary>
        Unregister = 0x20,
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Represents the method that will handle ADXClickOnce.Action event.
    /// </summary>
    /// <param name="sender">Object that represents a source that raises an event.</param>
    /// <param name="action">Specify deployment action. You can use a bitwise OR.</param>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void ADXClickOnceAction_EventHandler(object sender, ADXClickOnceAction action);
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Represents the method that will handle ADXClickOnce.UI event.
    /// </summary>
    /// <param name="sender">Object that represents a source that raises an event.</param>
    /// <param name="e">Contains data for the UI event.</param>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void ADXClickOnceUI_EventHandler(object sender, ADXClickOnceUIEventArgs e);
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Fires to notify the Add-in Express Add-in that a control has been clicked. This event is called instead of Microsoft Office's-provided methods if Internal=True for the control.
    /// </summary>
    /// <param name="sender">Object that represents a source that raises an event.</param>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void ADXClick_EventHandler(object sender);
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Specifies possible  values for the ConnectMode parameter passed to IDTExtensibility2.OnConnection during startup.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXConnectMode
    {
        /// <summary>
        /// The Add-in Express Add-in was connected after Visual Studio .NET completed all startup processing.
        /// </summary>
        adx_cm_AfterStartup = 0, // AddInEx.ConnectModes.ext_cm_AfterStartup 
        /// <summary>
        /// The Add-in Express Add-in is being activated because of a /Connect parameter
        /// </summary>
        adx_cm_CommandLine = 3, // AddInEx.ConnectModes.ext_cm_CommandLine;
        /// <summary>
        /// The Add-in Express Add-in was connected by external means. 
        /// </summary>
        adx_cm_External = 2, // AddInEx.ConnectModes.ext_cm_External;
        /// <summary>
        /// The Add-in Express Add-in is being activated because the solution containing the Add-in Express Add-in has been opened.
        /// </summary>
        adx_cm_Solution = 4, // AddInEx.ConnectModes.ext_cm_Solution;
        /// <summary>
        /// The Visual Studio host was started normally and the Add-in Express Add-in was connected at startup.
        /// </summary>
        adx_cm_Startup = 1, // AddInEx.ConnectModes.ext_cm_Startup;
        /// <summary>
        /// The Add-in Express Add-in is being connected with UI Setup options.
        /// </summary>
        adx_cm_UISetup = 5 // AddInEx.ConnectModes.ext_cm_UISetup;
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Specifies the summary function to use when consolidating ranges of data.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXConsolidationFunction
    {
        /// <summary>
        /// Averages the values.
        /// </summary>
        cfAverage = -4106,
        /// <summary>
        /// Counts the values.
        /// </summary>
        cfCount = -4112,
        /// <summary>
        /// Counts only those values that are numbers. 
        /// </summary>
        cfCountNums = -4113,
        /// <summary>
        /// Returns the largest value.
        /// </summary>
        cfMax = -4136,
        /// <summary>
        /// Returns the smallest value.
        /// </summary>
        cfMin = -4139,
        /// <summary>
        /// Returns the product of the values.
        /// </summary>
        cfProduct = -4149,
        /// <summary>
        /// Calculates the standard deviation based on a sample.
        /// </summary>
        cfStDev = -4155,
        /// <summary>
        /// Calculates the standard deviation based on the entire population.
        /// </summary>
        cfStDevP = -4156,
        /// <summary>
        /// Sums the values.
        /// </summary>
        cfSum = -4157,
        /// <summary>
        /// Calculates the variance based on a sample.
        /// </summary>
        cfVar = -4164,
        /// <summary>
        /// Calculates the variance based on the entire population.
        /// </summary>
        cfVarP = -4165,
        /// <summary>
        /// Displays the function defined on the Excel worksheet.
        /// </summary>
        cfUnknown = 1000
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Fires to notify the Add-in Express Add-in that the custom task pane has been fully created.
    /// </summary>
    /// <param name="sender">Object that represents a source that raises an event.</param>
    /// <param name="taskPaneInst">Specifies the instance of a custom pane (Microsoft.Office.Core.CustomTaskPane) in Microsoft Excel, Microsoft PowerPoint, and Microsoft Word, or the instance of a thread object (System.Windows.Threading.DispatcherObject) for the pane in Microsoft Outlook.</param>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void ADXCustomTaskPane_EventHandler(object sender, object taskPaneInst);
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Fires to notify the Add-in Express Add-in that a control's associated "dirty" flag was set.
    /// </summary>
    /// <param name="sender">Object that represents a source that raises an event.</param>
    /// <param name="e">Contains data for the dirty event.</param>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void ADXDirty_EventHandler(object sender, ADXDirtyEventArgs e);
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Specifies why the add-in is disconnecting from the host application.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXDisconnectMode
    {
        /// <summary>
        /// Represents a value corresponding to the ext_dm_HostShutdown constant.
        /// </summary>
        adx_dm_HostShutdown = 0, // AddInEx.DisconnectModes.ext_dm_HostShutdown;
        /// <summary>
        /// Represents a value corresponding to the ext_dm_SolutionClosed constant. 
        /// </summary>
        adx_dm_SolutionClosed = 3, // AddInEx.DisconnectModes.ext_dm_SolutionClosed;
        /// <summary>
        /// Represents a value corresponding to the ext_dm_UISetupComplete constant. 
        /// </summary>
        adx_dm_UISetupComplete = 2, // AddInEx.DisconnectModes.ext_dm_UISetupComplete;
        /// <summary>
        /// Represents a value corresponding to the ext_dm_UserClosed constant. 
        /// </summary>
        adx_dm_UserClosed = 1 // AddInEx.DisconnectModes.ext_dm_UserClosed;
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Represents the result of an inspection by the documant inspector.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXDocInspectorStatus
    {
        /// <summary>
        /// Inspection was performed successfully and no issues were found.
        /// </summary>
        isInspectorStatusDocOk = 0,
        /// <summary>
        /// Inspection was performed successfully, and one or more issues were found.
        /// </summary>
        isInspectorStatusIssueFound = 1,
        /// <summary>
        /// An error occurred during the inspection (for example, the document was protected).
        /// </summary>
        isInspectorStatusError = 2
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Represents the method that will handle ADXDocumentInspector.OnFix event.
    /// </summary>
    /// <param name="sender">Object that represents a source that raises an event.</param>
    /// <param name="e">Contains instances of the managed wrapper objects for a .NET document class.</param>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void ADXDocumentFix_EventHandler(object sender, ADXDocumentFixEventArgs e);
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Represents the method that will handle ADXDocumentInspector.OnInspect event.
    /// </summary>
    /// <param name="sender">Object that represents a source that raises an event.</param>
    /// <param name="e">Contains instances of the managed wrapper objects for a .NET document class.</param>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void ADXDocumentInspect_EventHandler(object sender, ADXDocumentInspectEventArgs e);
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Specifies whether the document associated with an instance of the Microsoft Excel Workbook object or with an instance of the Microsoft Word Document object is a letter or an email.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXDocumentKind
    {
        /// <summary>
        /// The document is an email message.
        /// </summary>
        dkDocumentEmail = 2,
        /// <summary>
        /// The document is a letter.
        /// </summary>
        dkDocumentLetter = 1,
        /// <summary>
        /// The document represents a Word document with no specified kind. 
        /// </summary>
        dkDocumentNotSpecified = 0
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Specifies whether the document associated with an instance of the Excel Workbook object or with an instance of the Word Document object is a template, an ordinary document, or a frameset.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXDocumentType
    {
        /// <summary>
        /// The document is a Word document or an Excel workbook.
        /// </summary>
        dtTypeDocument = 0,
        /// <summary>
        /// The document is a Word frameset.
        /// </summary>
        dtTypeFrameset = 2,
        /// <summary>
        /// The document is a Word template or an Excel template.
        /// </summary>
        dtTypeTemplate = 1
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Specifies possible values for the DragState parameter passed to ADXOfficeRibbon.OnDragAction event.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXDragState
    {
        /// <summary>
        /// Drag operation has entered control's bounds.
        /// </summary>
        dsDragStateEnter = 0,
        /// <summary>
        /// Drag operation has left control's bounds.
        /// </summary>
        dsDragStateLeave = 1,
        /// <summary>
        /// Drag operation has entered a child control of the control the event is firing for.
        /// </summary>
        dsDragStateOver = 2
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Specifies the options for the Publisher Edition dialog box in Word, Excel, or PowerPoint.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXEditionOption
    {
        /// <summary>
        /// Automatically update linked or embedded information.
        /// </summary>
        eoAutomaticUpdate = 3,
        /// <summary>
        /// Delete the information and the relationship between the subscriber file and the publisher file. The information is no longer linked, and the subscriber edition is no longer a subscriber.
        /// </summary>
        eoCancelPublisher = 0,
        /// <summary>
        /// Change the attributes of the edition. 
        /// </summary>
        eoChangeAttributes = 5,
        /// <summary>
        /// Update linked or embedded information only when you give permission or run a macro that contains the update method.
        /// </summary>
        eoManualUpdate = 4,
        /// <summary>
        /// Open the file that contains the linked information. 
        /// </summary>
        eoOpenSource = 7,
        /// <summary>
        /// Select a different publisher file to use with your subscriber file. 
        /// </summary>
        eoSelectPublisher = 2,
        /// <summary>
        /// Send the publisher edition to a subscriber.
        /// </summary>
        eoSendPublisher = 1,
        /// <summary>
        /// Update the information in the subscriber file with the latest information from the publisher file. This option updates linked information only. It does not update embedded information. 
        /// </summary>
        eoUpdateSubscriber = 6
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Specifies the edition in Microsoft Excel, Microsoft PowerPoint, and Microsoft Word. This enumeration specifies the values that can be passed to the Type parameter of the ADXExcelApp.OnEditionOptions, ADXWordApp.OnEditionOptions, ADXPowerPointApp.OnEditionOptions methods of the Add-in Express hosting classes.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXEditionType
    {
        /// <summary>
        /// Specifies the edition as being an Excel, PowerPoint, or Word publisher.
        /// </summary>
        etPublisher = 0,
        /// <summary>
        /// Specifies the edition as being an Excel, PowerPoint, or Word subscriber.
        /// </summary>
        etSubscriber = 1
    }
}
namespace ObroVik.MSO
{
    /// <summary>
    /// Specifies whether any selection is allowed on a sheet.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXEnableSelection
    {
        /// <summary>
        /// All selections are allowed. 
        /// </summary>
        esNoRestrictions = 0,
        /// <summary>
        /// Only unlocked cells can be selected. 
        /// </summary>
        esUnlockedCells = 1,
        /// <summary>
        /// No selections are allowed. 
        /// </summary>
        esNoSelection = -4142
    }
}
