<?xml version="1.0" encoding="UTF-8"?>
<!-- Shows the results XML that ResultsXmlGenerator writes (ctest, test, step, call, assertion, img,
     exception) as a plain HTML report; FeLines copies it and style.css beside the results file. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="UTF-8" />

  <xsl:template match="/ctest">
    <html>
      <head>
        <title><xsl:value-of select="@title" /></title>
        <link rel="stylesheet" type="text/css" href="style.css" />
      </head>
      <body>
        <h1><xsl:value-of select="@title" /></h1>
        <p>
          <xsl:value-of select="@start-time" /> - <xsl:value-of select="@end-time" />
          (<xsl:value-of select="@duration" />):
          <xsl:value-of select="count(test[@result = 'Passed'])" /> passed,
          <xsl:value-of select="count(test[@result != 'Passed'])" /> failed
        </p>
        <xsl:apply-templates select="test" />
      </body>
    </html>
  </xsl:template>

  <xsl:template match="test">
    <h2 class="{@result}"><xsl:value-of select="@alias" />: <xsl:value-of select="@result" /></h2>
    <p><xsl:value-of select="@test-filename" /> (<xsl:value-of select="@duration" />) <xsl:value-of select="description" /></p>
    <xsl:apply-templates select="step" />
  </xsl:template>

  <xsl:template match="step">
    <table>
      <caption class="{@result}"><xsl:value-of select="description" /></caption>
      <xsl:apply-templates select="*[not(self::description)]" />
    </table>
  </xsl:template>

  <xsl:template match="call">
    <tr><td colspan="2"><code><xsl:value-of select="expression" /></code></td></tr>
  </xsl:template>

  <xsl:template match="assertion">
    <tr class="{@result}">
      <td><code><xsl:value-of select="expression" /></code></td>
      <td>actual <xsl:value-of select="@actual" />, expected <xsl:value-of select="@expected" /></td>
    </tr>
  </xsl:template>

  <xsl:template match="exception">
    <tr class="Failed">
      <td><code><xsl:value-of select="expression" /></code></td>
      <td><xsl:value-of select="@type" />: <xsl:value-of select="@message" /></td>
    </tr>
  </xsl:template>

  <xsl:template match="img">
    <tr><td colspan="2"><img src="{@src}" alt="{@alt}" /></td></tr>
  </xsl:template>
</xsl:stylesheet>
