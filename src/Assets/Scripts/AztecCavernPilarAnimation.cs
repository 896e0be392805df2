// The pillar cut-scene of the Aztec cavern's outro, played as the Greek cliff's one
public class AztecCavernPilarAnimation : GreekPilarAnimation
{
}
