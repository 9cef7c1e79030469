<?xml version="1.0" encoding="utf-8"?>
<!-- ReformatCommand's default transform, in its plainest working form: each math region of a
     worksheet (xmcd) becomes one engine script line "insert <RL>", in document order. A
     definition gives (define name expr) or (define (f x ...) expr), any other math its
     expression. Numbers, strings, names, parentheses, the arithmetic and comparison operators and
     function applications are translated; other math stops the transform with a message. -->
<xsl:stylesheet version="1.0"
    xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:ws="http://schemas.selnozo.com/worksheet30"
    xmlns:ml="http://schemas.selnozo.com/math30">
  <xsl:output method="text" encoding="utf-8" />

  <xsl:template match="/">
    <xsl:for-each select="//ws:region/ws:math/*[1]">
      <xsl:text>insert </xsl:text>
      <xsl:apply-templates select="." />
      <xsl:text>&#10;</xsl:text>
    </xsl:for-each>
  </xsl:template>

  <!-- Definitions: x := expr, f(x, y) := expr -->
  <xsl:template match="ml:define">
    <xsl:text>(define </xsl:text>
    <xsl:apply-templates select="*[1]" mode="target" />
    <xsl:text> </xsl:text>
    <xsl:apply-templates select="*[2]" />
    <xsl:text>)</xsl:text>
  </xsl:template>

  <xsl:template match="ml:id" mode="target">
    <xsl:apply-templates select="." />
  </xsl:template>

  <xsl:template match="ml:function" mode="target">
    <xsl:text>(</xsl:text>
    <xsl:apply-templates select="ml:id" />
    <xsl:for-each select="ml:boundVars/ml:id">
      <xsl:text> </xsl:text>
      <xsl:apply-templates select="." />
    </xsl:for-each>
    <xsl:text>)</xsl:text>
  </xsl:template>

  <xsl:template match="ml:apply" mode="target">
    <xsl:apply-templates select="." />
  </xsl:template>

  <!-- Evaluations: expr = shows the value of expr -->
  <xsl:template match="ml:eval">
    <xsl:apply-templates select="*[1]" />
  </xsl:template>

  <xsl:template match="ml:id">
    <xsl:value-of select="normalize-space(.)" />
  </xsl:template>

  <xsl:template match="ml:real">
    <xsl:text>(number </xsl:text>
    <xsl:value-of select="normalize-space(.)" />
    <xsl:text>)</xsl:text>
  </xsl:template>

  <xsl:template match="ml:str">
    <xsl:text>(string "</xsl:text>
    <xsl:value-of select="." />
    <xsl:text>")</xsl:text>
  </xsl:template>

  <xsl:template match="ml:parens">
    <xsl:apply-templates select="*[1]" />
  </xsl:template>

  <!-- Applications: the operator (or the function's name) first, then the operands -->
  <xsl:template match="ml:apply">
    <xsl:text>(</xsl:text>
    <xsl:apply-templates select="*[1]" mode="operator">
      <xsl:with-param name="operands" select="count(*) - 1" />
    </xsl:apply-templates>
    <xsl:for-each select="*[position() &gt; 1]">
      <xsl:text> </xsl:text>
      <xsl:apply-templates select="." />
    </xsl:for-each>
    <xsl:text>)</xsl:text>
  </xsl:template>

  <xsl:template match="ml:plus" mode="operator">op_add</xsl:template>
  <xsl:template match="ml:minus" mode="operator">
    <xsl:param name="operands" />
    <xsl:choose>
      <xsl:when test="$operands = 1">op_negate</xsl:when>
      <xsl:otherwise>op_sub</xsl:otherwise>
    </xsl:choose>
  </xsl:template>
  <xsl:template match="ml:neg" mode="operator">op_negate</xsl:template>
  <xsl:template match="ml:mult" mode="operator">op_mult</xsl:template>
  <xsl:template match="ml:div" mode="operator">op_div</xsl:template>
  <xsl:template match="ml:pow" mode="operator">op_power</xsl:template>
  <xsl:template match="ml:equal" mode="operator">op_eq</xsl:template>
  <xsl:template match="ml:notEqual" mode="operator">op_neq</xsl:template>
  <xsl:template match="ml:lessThan" mode="operator">op_lt</xsl:template>
  <xsl:template match="ml:greaterThan" mode="operator">op_gt</xsl:template>
  <xsl:template match="ml:lessOrEqual" mode="operator">op_leq</xsl:template>
  <xsl:template match="ml:greaterOrEqual" mode="operator">op_geq</xsl:template>
  <xsl:template match="*" mode="operator">
    <xsl:apply-templates select="." />
  </xsl:template>

  <xsl:template match="*">
    <xsl:message terminate="yes">Unsupported math: <xsl:value-of select="local-name()" /></xsl:message>
  </xsl:template>
</xsl:stylesheet>
