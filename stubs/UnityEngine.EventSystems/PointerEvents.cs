// Stand-in for UnityEngine.EventSystems (pointer hover interfaces), written from the game's calls.
namespace UnityEngine.EventSystems
{
    /// <summary>Data of a pointer event; the game only passes it along.</summary>
    public class PointerEventData
    {
    }

    /// <summary>Implemented by components that react when the pointer enters them; the host calls it to hover.</summary>
    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    /// <summary>Implemented by components that react when the pointer leaves them; the host calls it to end a hover.</summary>
    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
