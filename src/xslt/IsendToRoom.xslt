<?xml version="1.0" encoding="utf-8"?>
<!-- One Inventory per merged Room row; the bare elements go between the Inventories tags. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes"/>
  <xsl:template match="/">
    <xsl:for-each select="*/Room">
      <Inventory>
        <StatusApplicationControl Start="{von}" End="{bis}" InvTypeCode="{typcode}" InvType="{typ}"/>
        <InvCounts>
          <InvCount CountType="{zaehltyp}" Count="{anzahl}" AllocationType="{verteilungstyp}"/>
        </InvCounts>
      </Inventory>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
