using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the possible positions for a banner:
    /// <see cref="Top"/>, <see cref="Bottom"/>,
    /// <see cref="TopLeft"/>, <see cref="TopRight"/>,
    /// <see cref="BottomLeft"/>, <see cref="BottomRight"/>,
    /// or <see cref="Center"/>.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Members take the values 0 to 6 in declaration order, so reordering them changes their
        /// numeric values.
        /// </summary>
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }

    public enum NativeAdType
    {
       CustomTemplate,
    }

    /// <summary>
    /// Represents the genders that a user can be.
    /// <see cref="Unknown"/>,<see cref="Male"/>, or <see cref="Female"/>.
    /// </summary>
    public enum Gender {
        /// <summary>
        /// Unknown is 0, the default value of an unset Gender.
        /// </summary>
        Unknown,
        Male,
        Female
    }
}
