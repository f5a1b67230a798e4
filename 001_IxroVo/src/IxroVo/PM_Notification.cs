namespace IxroVo
{
}
