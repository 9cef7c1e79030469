namespace Engine
{
}
