namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// The ratio modes run from wide to tall; a _Revert member is the transposed form of the member
    /// before it.
    /// </summary>
    public enum CropModeEnum
	{
		Mode_Free,
		Mode_Original,
		Mode_Transposed,
		Mode_FacebookCover,
		Mode_FacebookCover_Revert,
		Mode_FacebookFeed,
		Mode_FacebookFeed_Revert,
		Mode_Custom,
		Mode_21_9,
		Mode_16_10,
		Mode_16_9,
		Mode_11_85,
		Mode_7_5,
		Mode_5_4,
		Mode_4_3,
		Mode_3_2,
		Mode_1_1,
		Mode_2_3,
		Mode_3_4,
		Mode_4_5,
		Mode_5_7,
		Mode_85_11,
		Mode_9_16,
		Mode_10_16,
		Mode_9_21
	}
}
