namespace IxvoTia.combit.ListLabel12
{
}
