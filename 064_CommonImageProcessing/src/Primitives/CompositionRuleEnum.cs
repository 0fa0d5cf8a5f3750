/*
 * Names the composition rule a crop suggestion follows alongside its grid; several rules come in
 * numbered variants.
 */
namespace Common.ImageProcessing.Primitives
{
    public enum CompositionRuleEnum
    {
        RuleOfThirds,
        PhiGrid,
        SpiralFibonacci1,
        SpiralFibonacci2,
        SpiralFibonacci3,
        SpiralFibonacci4,
        Triangle1,
        Triangle2,
        Center1,
        Center2,
    }
}
