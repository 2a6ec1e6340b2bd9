/// <summary>
/// 机器类型: bank, hp machine, slot machine, capsule machine.
/// </summary>
public enum MachineEnum
{
    bank,
    hp,
    luck,
    niudanji
}
