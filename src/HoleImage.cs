using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// Image drawn everywhere except where an ancestor Mask wrote its stencil, which leaves a visible
/// hole.
/// </summary>
public class HoleImage : Image
{
    //返回镂空组件的材料
    //根据镂空组件材料的模板测试（stencilvalue）
    public override Material GetModifiedMaterial(Material baseMaterial)
    {
        var toUse = baseMaterial;

        // Stencil depth is cached until the base Image flags a recalculation. An unmaskable image
        // gets depth 0, so no stencil material is made.
        if (m_ShouldRecalculateStencil)
        {
            var rootCanvas = MaskUtilities.FindRootSortOverrideCanvas(transform);
            m_StencilValue = maskable ? MaskUtilities.GetStencilDepth(transform, rootCanvas) : 0;
            m_ShouldRecalculateStencil = false;
        }

        // if we have a enabled Mask component then it will
        // generate the mask material. This is an optimisation
        // it adds some coupling between components though :(
        Mask maskComponent = GetComponent<Mask>();
        if (m_StencilValue > 0)
        {
            //创建一材料，使该物体显示mask(左逆右与)
            //stencilID = (1<<stencilvalue)-1
            //CompareFunction.NotEqual 只有stecil image stencil buffer中设置的值与当前值不相等才能显示
            //这里的前两个稳定参数、mask模板缓冲和物体模板缓冲作用一样
            //ex: mask stencilvalue=1 stencilID=1 image stencilvalue=1 stencilID=1  stencilValue=0，只能显示mask的部分
            if (maskComponent == null || !maskComponent.IsActive())
            {
                // Reference and read mask are (1 << depth) - 1, e.g. 3 at depth 2. NotEqual draws
                // only where the stencil differs, which is outside the mask; write mask 0 leaves
                // the buffer untouched.
                var maskMat = StencilMaterial.Add(toUse, (1 << m_StencilValue) - 1, StencilOp.Keep, CompareFunction.NotEqual, ColorWriteMask.All, (1 << m_StencilValue) - 1, 0);
                // The previous shared material is released before the new one is kept, so
                // StencilMaterial's reference counts stay balanced.
                StencilMaterial.Remove(m_MaskMaterial);
                m_MaskMaterial = maskMat;
                toUse = m_MaskMaterial;
            }
        }

        return toUse;
    }
}
